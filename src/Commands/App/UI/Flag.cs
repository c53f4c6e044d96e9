namespace ZalraRel.Commands.App.UI
{
    /// <summary>
    /// Set while Split or Join rebuild a run, so the drawing's tagging leaves their changes alone.
    /// </summary>
    public static class Flag
    {
        public static bool splitHandler = false;
    }

    /// <summary>
    /// Names of a cable tray's elevation parameters.
    /// </summary>
    public static class ElevationNames
    {
        public static string middleElevation = "Middle Elevation";
        public static string topElevation = "Top Elevation";
        public static string bottomElevation = "Bottom Elevation";
    }
}
