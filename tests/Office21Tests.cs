using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Office.Interop.Excel;
using office21;
using Xunit;

namespace Tests
{
    /// <summary>One class, so that its tests run one after another: runExcel takes the EXCEL process that was not running before.</summary>
    public class Office21Tests
    {
        /// <summary>A new folder, ending with a separator as IOClass's prefixes do.</summary>
        static string Folder()
        {
            // A unique name for each call keeps tests from sharing files, and the trailing
            // separator lets file names be joined by plain concatenation.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Theory]
        [InlineData(0, XlPageOrientation.xlPortrait)]
        [InlineData(1, XlPageOrientation.xlLandscape)]
        public void ConversionSetsUpThePageSavesTheWorkbookAndDeletesTheExportFolder(int xlLandscape, XlPageOrientation orientation)
        {
            string folder = Folder();
            File.WriteAllText(folder + "book.xls", "workbook");
            Directory.CreateDirectory(folder + "book.files");
            File.WriteAllText(folder + "book.files/sheet001.htm", "export");
            // The third argument is the folder where deleteHtml looks, as the test that gives it a
            // different folder shows.
            IOClass io = new IOClass("book.xls", folder, folder);
            runExcel rx = new runExcel();

            // xlLandscape of 0 or 1 picks the orientation that the theory expects below.
            Workbook book = rx.run(folder + "book.xls", true, xlLandscape, io);
            Assert.True(io.bookSave(book));
            rx.oExcel.Quit();
            Assert.True(io.deleteHtml());

            PageSetup setup = ((Worksheet)book.Sheets[1]).PageSetup;
            Assert.Equal(orientation, setup.Orientation);
            // The stub keeps whatever values are set, so these show that runExcel fits the sheet
            // one page wide and sets Zoom and FitToPagesTall to false.
            Assert.Equal(1, setup.FitToPagesWide);
            Assert.Equal(false, setup.Zoom);
            Assert.Equal(false, setup.FitToPagesTall);
            // The stub saves the bytes it opened, so the file still reads "workbook".
            Assert.Equal("workbook", File.ReadAllText(folder + "book.xls"));
            Assert.False(Directory.Exists(folder + "book.files"));
        }

        [Fact]
        public void MissingWorkbookGivesNullAndItsExcelIsKilled()
        {
            string folder = Folder();
            runExcel rx = new runExcel();
            Assert.Null(rx.run(folder + "none.xls", true, 0, new IOClass("none.xls", folder, folder)));
            // A missing file makes run return null and sets State to 1.
            Assert.Equal(1, rx.State);
            Assert.False(new IOClass("none.xls", folder, folder).bookSave(null));
            rx.killProcessApplication();
            // No process named EXCEL may remain, so this relies on no other test's Excel being
            // alive at this point.
            Assert.Empty(Process.GetProcessesByName("EXCEL"));
        }

        [Fact]
        public void DeleteHtmlDeletesTheFileAndFolderHeldInAnotherFolder()
        {
            string holder = Folder();
            File.WriteAllText(holder + "book.htm", "export");
            Directory.CreateDirectory(holder + "book.files");
            Assert.True(new IOClass("book.htm", Folder(), holder).deleteHtml());
            Assert.False(File.Exists(holder + "book.htm"));
            Assert.False(Directory.Exists(holder + "book.files"));
        }

        [Fact]
        public void SeekFindsTheFirstAndSeekReverseTheLastMatch()
        {
            stringClass s = new stringClass();
            // In C:\a\b.x the backslashes sit at 2 and 4, so SeekReverse gives 4 and Seek gives 2;
            // results are 0-based, -1 when there is no match and -2 when the text sought is longer
            // than the string.
            Assert.Equal(4, s.SeekReverse(@"C:\a\b.x", 0, @"\"));
            Assert.Equal(2, s.Seek(@"C:\a\b.x", 0, @"\"));
            Assert.Equal(0, s.SeekReverse("a.b", 0, "a"));
            Assert.Equal(0, s.Seek("a.b", 0, "a"));
            Assert.Equal(-1, s.SeekReverse("a.b", 0, "c"));
            Assert.Equal(-1, s.Seek("a.b", 0, "c"));
            Assert.Equal(-2, s.SeekReverse("a", 0, "ab"));
            Assert.Equal(-2, s.Seek("a", 0, "ab"));
        }
    }
}
