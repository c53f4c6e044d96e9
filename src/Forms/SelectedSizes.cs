/*
 * Static rows of product name and three chosen sizes, filled by EditSize.
 */
using MaterialSkin.Controls;
using System.Collections.Generic;

namespace ZalraRel.Forms
{
    class SelectedSizes
    {
        public static List<List<string>> values = new List<List<string>>() { };
    }
}
