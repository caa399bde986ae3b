// Stand-in for Excel and its interop assembly: only the members that office21 calls, plain, so that
// its code runs under Mono. A workbook opens as one empty worksheet and is saved as the file it was.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue, msoFalse }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPageOrientation { xlPortrait, xlLandscape }
    public enum XlFileFormat { xlWorkbookNormal }
    public enum XlSaveAsAccessMode { xlNoChange }

    /// <summary>Starts a process named EXCEL, as Excel does: a copy of the system's sleep.</summary>
    public class Application
    {
        private readonly Process process;

        public Application()
        {
            string excel = Path.Combine(Path.GetTempPath(), "EXCEL");
            if (!File.Exists(excel)) File.Copy("/bin/sleep", excel);
            process = Process.Start(new ProcessStartInfo(excel, "infinity") { UseShellExecute = false });
        }

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            // Kills the process, where Excel's Quit asks Excel to close.
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// Every argument but the file name is ignored and the file's bytes are kept as they are,
        /// where Excel reads the workbook and honours options such as read-only and password.
        /// </summary>
        public Workbook Open(string filename, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            return new Workbook(File.ReadAllBytes(filename));
        }
    }

    public class Workbook
    {
        private readonly byte[] content;

        internal Workbook(byte[] content) { this.content = content; }

        public Sheets Sheets { get; } = new Sheets();

        public void SaveAs(string filename, XlFileFormat fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            // Writes back the bytes that were opened, whatever the format and arguments, where
            // Excel saves the workbook's current content in the given format.
            File.WriteAllBytes(filename, content);
        }
    }

    public class Sheets
    {
        /// <summary>
        /// Always one empty sheet, whatever the opened workbook holds.
        /// </summary>
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        /// <summary>1-based, as in Excel.</summary>
        public object this[int index] { get { return sheets[index - 1]; } }
    }

    public class Worksheet
    {
        /// <summary>A whole sheet of a .xls workbook: 65536 rows.</summary>
        public Range Rows { get; } = new Range { Count = 65536 };
        public Range Cells { get; } = new Range();
        public PageSetup PageSetup { get; } = new PageSetup();
        public Shapes Shapes { get; } = new Shapes();
    }

    public class Range
    {
        private readonly Dictionary<(int, int), Range> cells = new Dictionary<(int, int), Range>();

        public int Count { get; internal set; } = 1;
        public object NumberFormat { get; set; } = "General";

        public Range this[int row, int column]
        {
            get
            {
                Range cell;
                if (!cells.TryGetValue((row, column), out cell)) cells[(row, column)] = cell = new Range();
                return cell;
            }
        }
    }

    public class PageSetup
    {
        public object Zoom { get; set; }
        public XlPageOrientation Orientation { get; set; }
        public object FitToPagesWide { get; set; }
        public object FitToPagesTall { get; set; }
    }

    public class Shapes
    {
        private readonly List<Shape> shapes = new List<Shape>();

        public int Count { get { return shapes.Count; } }

        /// <summary>1-based, as in Excel.</summary>
        public Shape Item(object index) { return shapes[(int)index - 1]; }

        public Shape AddPicture(string filename, Core.MsoTriState linkToFile, Core.MsoTriState saveWithDocument,
            float left, float top, float width, float height)
        {
            if (!File.Exists(filename)) throw new FileNotFoundException("No picture", filename);
            Shape shape = new Shape(shapes) { Left = left, Top = top, Width = width, Height = height };
            shapes.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        private readonly List<Shape> owner;

        internal Shape(List<Shape> owner) { this.owner = owner; }

        public string AlternativeText { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public void Delete() { owner.Remove(this); }
    }
}
