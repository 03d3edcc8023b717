using Galvira.AppBase;

namespace Galvira.Forms
{
    /// <summary>
    /// Provides access to the menu icons source.
    /// </summary>
    public interface IFormIconsSource
    {
        /// <summary>
        /// Gets the image for the provided icon name.
        /// </summary>
        /// <param name="sIcon">The name for the icon.</param>
        /// <returns>The icon image.</returns>
        AppKit.NSImage GetImage(string sIcon);

        /// <summary>
        /// Gets a template image.
        /// </summary>
        /// <param name="sIcon">The icon name to find.</param>
        /// <returns>The template's image.</returns>
        AppKit.NSImage GetTemplate(string sIcon);

        /// <summary>
        /// Gets whether or not this library contains mono chrome (template) images.
        /// </summary>
        bool IsMonoChromeLib { get; }
    }
}
