/*
 * Reads the cable name list from cables.txt in the add-in's Excel folder as UTF-8, one entry per
 * line, with blank lines kept. A missing file throws.
 */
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
            string filePath = Path.Combine(App.UI.Files.Addin_path, "Excel", "cables.txt");
            return File.ReadAllLines(filePath, Encoding.UTF8).ToList();
        }
    }
}
