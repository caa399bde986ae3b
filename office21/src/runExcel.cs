/*
 * Starts a new Excel instance through COM interop, opens the given workbook, prepares its first
 * sheet for printing and hands the workbook back. run calls createExcelApplication and then
 * createSheet, which in turn calls getCellFormat. A caught failure in either step sets State to 1
 * and makes run return null. The process id captured at start-up lets killProcessApplication kill
 * only that instance. oExcel is public so that the caller can Quit it after saving.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System.IO;

namespace office21
{
    class runExcel
    {
        
        public Application oExcel;
        private Workbook oBook;
        private Worksheet lSheet;
        public int State;
        private Process excelProc;
        private int processId;

        //-----------Create excel application---------------------
        public bool createExcelApplication(string aPath)
        {
            try
            {
                // The instance just started is the process named EXCEL that was not running before. Its
                // id is kept so that only this one is killed later, leaving other open instances alone.
                int[] running = Process.GetProcessesByName("EXCEL").Select(p => p.Id).ToArray();
                oExcel = new Application();
                // Last throws if no new EXCEL process appeared, and the catch then treats this as
                // a failed start.
                excelProc = Process.GetProcessesByName("EXCEL").Last(p => !running.Contains(p.Id));
                processId = excelProc.Id;
                // en-US is set as the thread culture before the workbook is opened, so
                // culture-dependent calls from here on use it.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                oBook = oExcel.Workbooks.Open(aPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                
                Console.Write("createExcelApplication..........Execute! \n");
            }
            catch (Exception exception)
            {
                Console.Write("createExcelApplication.........." + exception.Message + "\n");
                State = 1;
                return false;
            }
            return true;
        }


        //----------Reading current sheet in excel file---------------
        bool createSheet(int xlLandscape)
        {
            try
            {
                int pos;
                // Sheets is 1-based, so index 1 is the first sheet; the as cast yields null for a
                // non-worksheet, and the next line then throws into the catch.
                lSheet = oBook.Sheets[1] as Worksheet;
                Console.Write("  createSheet  columns =  " + lSheet.Rows.Count.ToString() + " lSheet\n");
                // Zoom has to be false for the FitToPagesWide and FitToPagesTall settings to take
                // effect.
                lSheet.PageSetup.Zoom = false;
                Console.Write(xlLandscape.ToString()+ "xlLandscape value \n");
                if (xlLandscape != 0)
                {
                    Console.Write("PageSetup.Orientation = XlPageOrientation.xlLandscape\n");
                    lSheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
                }
                else {
                    lSheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                    Console.Write("PageSetup.Orientation = XlPageOrientation.xlPortrait\n");  
                }

                lSheet.PageSetup.FitToPagesWide = 1;
                // False leaves the page count downward unlimited while the width is fitted to one
                // page.
                lSheet.PageSetup.FitToPagesTall = false;

                // Each pass replaces the first shape with an embedded picture loaded from the path
                // in its AlternativeText, at the same position and size, then deletes the
                // original. The new shape is appended at the end, so for 3 shapes the loop runs 3
                // times and replaces each original once.
                pos = lSheet.Shapes.Count;
                while (pos > 0)
                {
                    Microsoft.Office.Interop.Excel.Shape shape = lSheet.Shapes.Item(1);
                    lSheet.Shapes.AddPicture(
                       shape.AlternativeText,
                       MsoTriState.msoFalse,
                       MsoTriState.msoTrue,
                       shape.Left, shape.Top, shape.Width, shape.Height);
                    shape.Delete();
                    pos -= 1;
                }
                Console.Write("createSheet..........Execute! \n");
            }
            catch (Exception ex)
            {
                Console.Write("createSheet.......... = " + ex.TargetSite.ToString() + "\n");
                Console.Write("createSheet.........." + ex.Message + "\n");
                State = 1;
                return false;
            }
            // getCellFormat runs outside the try, so an exception in it goes to the caller instead
            // of setting State.
            getCellFormat(1,1);
            return true;
        }
        //-----------Kill Process---------------------
        public void killProcessApplication()
        {
            // The workbook and sheet references are dropped and a collection is run before the
            // process is killed.
            oExcel?.Quit();
            oBook = null;
            lSheet = null;
            GC.Collect();
            // Only the process whose id was saved in createExcelApplication is killed; if start-up
            // failed before that point, processId is still 0 and nothing matches.
            foreach (var proc in Process.GetProcessesByName("EXCEL"))
            {
                Console.Write(processId.ToString() + "   " + proc.Id.ToString() + " proc.Id!\n");
                if (processId == proc.Id)
                {
                    Console.Write(processId.ToString() + "  == " + proc.Id.ToString() + " Kill  process!\n");
                    proc.Kill();
                }
            }
        }

        //--------------Main run------------
        public Workbook run(string aPath, bool itsExcel, int xlLandscape, IOClass io)
        {
            State = 0;

            if (!createExcelApplication(aPath)) return null;
            if (!createSheet(xlLandscape)) return null;


            // The check comes after the open, so a missing file usually fails earlier in
            // createExcelApplication.
            if (!File.Exists(aPath))
            {
                Console.Write(aPath + " no find! Check the file!\n");
                return null;
            }

            return oBook;
        }

        void getCellFormat(int r, int c)
        {
            Console.Write(" Begin conversion sell format. 40 columns and 80 rows!\n");
            ConsoleSpiner spin = new ConsoleSpiner();
            Console.Write("Working....");
            // Columns 1 to 40 and rows 1 to 80 are scanned, one cell at a time. The r and c
            // parameters are not used.
            for (int i = 1; i <= 40; i++)
                for (int j = 1; j <= 80; j++)
                {
                    // j is the row and i the column; each cell whose NumberFormat is the Text
                    // format "@" is set to General, and all 3200 cells are read through COM one at
                    // a time.
                    if ((string)((Microsoft.Office.Interop.Excel.Range)lSheet.Cells[j, i]).NumberFormat == "@") SetCustomFormat("General", j, i);
                }
        }

        private void SetCustomFormat(string format, int r, int c)
        {
            Microsoft.Office.Interop.Excel.Range range = lSheet.Cells[r, c];
            range.NumberFormat = format;
        }

    }


}
