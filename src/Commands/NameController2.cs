using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ZalraRel.Commands
{
    class NameController2
    {
        public List<string> CableNames()
        {
            string filePath = @"C:\Users\" + App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\"+App.revitversion+@"\EAE_Cable_Tray\Excel\cables.txt";
            return File.ReadAllLines(filePath, Encoding.UTF8).ToList();
        }
    }
}
