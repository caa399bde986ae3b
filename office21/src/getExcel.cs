/*
 * Looks for EXCEL.EXE under the Program Files folder in the Microsoft Office\Office10 to Office14
 * subfolders and returns its full path, or null when none exists. The checks run in order and each
 * hit overwrites the previous one, so the highest numbered folder found wins.
 */
using System;
using System.IO;

namespace office21
{
    class getExcel
    {
        string path_file = "";
        
        public string get()
        {
            return get32byte(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));

        }
        
        private string get32byte(string path)
        {
            if (File.Exists(path + @"\Microsoft Office\Office10\EXCEL.EXE")) path_file = path + @"\Microsoft Office\Office10\EXCEL.EXE";
            if (File.Exists(path + @"\Microsoft Office\Office11\EXCEL.EXE")) path_file = path + @"\Microsoft Office\Office11\EXCEL.EXE";
            if (File.Exists(path + @"\Microsoft Office\Office12\EXCEL.EXE")) path_file = path + @"\Microsoft Office\Office12\EXCEL.EXE";
            if (File.Exists(path + @"\Microsoft Office\Office13\EXCEL.EXE")) path_file = path + @"\Microsoft Office\Office13\EXCEL.EXE";
            if (File.Exists(path + @"\Microsoft Office\Office14\EXCEL.EXE")) path_file = path + @"\Microsoft Office\Office14\EXCEL.EXE";   
            // path_file starts empty, so an empty value here means that no candidate existed.
            if ( path_file == "") return null;
            
            return path_file;
            
        }

    }
}
