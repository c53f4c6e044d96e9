/*
 * Static per-product lists of "H|A|T" rows, filled by EditSize.Product_Dimensions.
 */
using MaterialSkin.Controls;
using System.Collections.Generic;


namespace ZalraRel.Forms
{
    class DatabaseDatas
    {
        public static List<List<string>> values = new List<List<string>>() { };

    }
}
