/*
 * Saves an Excel workbook and removes files left beside it in a holder folder. It keeps a file
 * name and two directory prefixes, which are joined by plain concatenation, so both directories
 * must end with a separator. bookSave writes the workbook to directoryName + fileName. deleteHtml
 * removes directoryHolder + fileName when the two directories differ, then deletes a folder named
 * after the file's base name plus ".files". Each method reports a failure by writing the exception
 * message and returning false.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace office21
{
    class IOClass
    {
        string fileName;
        string directoryName;
        string directoryHolder;
        private Workbook oBook;

        public IOClass(string fileName, string directoryName, string directoryHolder)
        {
            this.fileName = fileName;
            this.directoryName = directoryName;
            this.directoryHolder = directoryHolder;
        }

        //-----------------------------------Delete files and directories----------------------------------
        public bool deleteHtml()
        {
            int dotPosition;
            string path;

                //Delete files of changes, unless the holder folder is where bookSave writes the workbook
            if (directoryHolder != directoryName && File.Exists(directoryHolder + fileName))
            {
                Console.Write("deleteHtml......File.Exists  =  " + directoryHolder + fileName + "\n");
                try
                {
                    File.Delete(directoryHolder + fileName);
                    Console.Write("deleteHtml......File.Exists  =  " + directoryHolder + fileName + "\n");
                }
                catch (Exception ex)
                {
                    Console.Write("bookSave..........!" + ex.Message + " \n");
                    return false;
                }
            }

                //Delete sublist 
            dotPosition = new stringClass().SeekReverse(fileName, 0, ".");
            // SeekReverse returns the index of the last dot, so "report.xls" gives 6 and the path
            // ends in "report.files"; a name with no dot gives -1, and Substring then throws
            // outside any try.
            path = directoryHolder + fileName.Substring(0, dotPosition) + ".files";
            if (Directory.Exists(path))
            {
                try
                {
                    Console.Write("deleteHtml......Directory.Exists  =  " + path + "\n");
                    // The true argument deletes recursively, so everything inside the folder is
                    // removed too.
                    Directory.Delete(path, true);
                }
                catch (Exception ex)
                {
                    Console.Write("Directory.delete.........!" + ex.Message + " \n");
                    return false;
                }
            }
            return true;
        }

        //---------------------------------save files----------------------------------
        public bool bookSave(Workbook oBook)
        {
            this.oBook = oBook;
            try
            {
                Console.Write("Begin save file..!" + directoryName + fileName + "_ \n");
                // The workbook is written under directoryName + fileName in the xlWorkbookNormal
                // format, and every other argument is left to Excel through Type.Missing.
                oBook.SaveAs(directoryName + fileName, XlFileFormat.xlWorkbookNormal, Type.Missing,Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                Console.Write("Save..........!" + directoryName + fileName + "_ \n");
                Console.Write("Save..........! " + directoryHolder + fileName + "\n");
                Console.Write("bookSave..........Execute! \n");
            }
            catch (Exception ex)
            {
                Console.Write("bookSave..........!" + ex.Message + " \n");
                return false;
            }
            return true;
        }

    }
}
