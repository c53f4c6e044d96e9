using System.Drawing;

namespace ZalraRel.Properties
{
    /// <summary>
    /// The add-in's pictures, embedded beside this file (blank placeholders).
    /// </summary>
    internal class Resources
    {
        internal static Bitmap logo => new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ZalraRel.Properties.logo.png"));
        internal static Icon plugInLogo => new Icon(typeof(Resources).Assembly.GetManifestResourceStream("ZalraRel.Properties.plugInLogo.ico"));
    }
}
