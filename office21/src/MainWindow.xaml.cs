/*
 * Runs the whole job when the window starts. It reads the workbook path from the command line and
 * has runExcel open the file and adjust its first sheet. It then saves the workbook through
 * IOClass, quits Excel, removes the ".files" folder and starts the saved file. A second argument
 * of "0" hides the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Microsoft.Office.Interop.Excel;
using System.Diagnostics;

namespace office21
{
    public partial class MainWindow : System.Windows.Window
    {
        string[] args;  
        public MainWindow()
        {
            InitializeComponent();

            //Args[1] - file path, Args[2] - start param
            args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable at index 0, so Length 1 means no file was
            // passed.
            if (args.Length==1)
            {
                MessageBox.Show("Нет аргументов!");
                Close();
            }
            else
            {
                if (args.Length>2 ){
                    if (args[2] == "0") this.Visibility=Visibility.Hidden;     
                }
                body();
            }
        }
        
        void body()
        {
            int xlLandscape = 0; //  0 - Portrait orientation, otherwise Landscape orientation
            string fileName = args[1];
            string pathName = fileName;
            string directoryHolder = fileName;

            // The path is split at the last backslash: for C:\data\a.xls, slashPosition is 7,
            // fileName becomes "a.xls" and pathName "C:\data\".
            int slashPosition = new stringClass().SeekReverse(pathName, 0, "\\");
            fileName = pathName.Substring(slashPosition + 1, pathName.Length - (slashPosition + 1));
            pathName = pathName.Substring(0, slashPosition)+"\\";
            // Both directories are now equal, so deleteHtml keeps the saved file and removes only
            // the ".files" folder.
            directoryHolder = pathName;
            textbox1.Text = "Begin! \n " + pathName + "\n ";
           
            IOClass io = new IOClass(fileName, pathName,directoryHolder);
            
            runExcel rx = new runExcel();
            textbox1.Text += directoryHolder + fileName + "\n";
            Workbook book = rx.run(directoryHolder + fileName, true, xlLandscape, io);

            textbox1.Text += "Begin bookSave..........Execute! \n";
            io.bookSave(book);

            textbox1.Text += "Begin rx.oExcel.Quit..........Execute! \n";
            // oExcel stays null when creating the Application failed, so the call is conditional.
            rx.oExcel?.Quit();
            textbox1.Text += "Excel.Quit()..........Execute! \n";
            
            io.deleteHtml();
            if (book!=null) {
                Process.Start(pathName + fileName, new getExcel().get());
            }
            else {
                rx.killProcessApplication();
                Close();
            }
            Close();
        }
        
    }
}
