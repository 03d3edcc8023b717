/*
 * Icon source that finds images by name among the main bundle's resources and loads them from the
 * resolved path, or returns null when none matches; GetTemplate gives the same result as GetImage.
 */
using AppKit;
using Foundation;

namespace Galvira.Forms
{
    public class FormsIconsSourceLocal : IFormIconsSource
    {
        public static string ID = "FormsIconsSourceLocal";

        public FormsIconsSourceLocal()
        {
        }

        public bool IsMonoChromeLib
        {
            get
            {
                return false;
            }
        }

        public NSImage GetImage(string sIcon)
        {
            string sPath = NSBundle.MainBundle.PathForImageResource(sIcon);
            if(string.IsNullOrEmpty(sPath))
            {
                return null;
            }

            return new NSImage(sPath);
        }

        public NSImage GetTemplate(string sIcon)
        {
            return this.GetImage(sIcon);
        }
    }
}
