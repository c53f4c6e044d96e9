using System.Collections.Generic;

namespace ZalraRel.Forms
{
    /// <summary>
    /// Support rows checked in LineSelectionForm, each the row's cells joined with '|'.
    /// </summary>
    public static class ChoosedSupportRows
    {
        public static List<string> choosedRows = new List<string>();
    }
}
