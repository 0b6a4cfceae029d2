using System.Drawing;

namespace Ralvofen.PostSetup.Properties
{
    /// <summary>
    /// The program's embedded images; logo_48_48.png is a blank placeholder for the missing art.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap logo_48_48
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Ralvofen.PostSetup.Resources.logo_48_48.png")); }
        }
    }
}
