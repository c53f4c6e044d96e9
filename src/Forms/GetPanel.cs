using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalraRel.Forms
{
    /// <summary>
    /// What CT_List_EVENT works on: the list window's ListView, the runs (kontrol values) already
    /// listed in it, and whether to add a picked run (true) or every run (false).
    /// </summary>
    public static class GetPanel
    {
        public static bool flag = false;
        public static List<string> guids = new List<string>();
        public static ListView listview = new ListView();
    }
}
