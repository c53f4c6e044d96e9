using System.Windows.Forms;

namespace ZalraRel.Forms
{
    /// <summary>
    /// What QuantityForm shares with CableTrayQuantityEvent: the chosen action (1 picked run, 2 all
    /// runs, else supports) and its two grids.
    /// </summary>
    public static class QuantityListFormItems
    {
        public static int InsertCase = 0;
        public static DataGridView datagridCableTray;
        public static DataGridView datagridSupport;
    }
}
