/*
 * Supplies the shared fonts and colors for form elements. The fonts use the system font's family
 * at 12, 13 and 20 pt, and each bold variant is built through the shared font manager on every
 * read. The colors are read from the app theme singleton on every read, so they follow the current
 * theme. The monospaced font falls back to the 12-pt system font when Courier New cannot be
 * loaded.
 */
using AppKit;
using Foundation;
using Galvira.AppBase;

namespace Galvira.Forms
{
    public static class FormTheme
    {
        /// <summary>
        /// The family name is taken once, so every font below shares the system family.
        /// </summary>
        public static readonly string FONTNAME = NSFont.SystemFontOfSize(12).FamilyName;
        public static readonly NSFont ReadOnlyTextSmall = NSFont.FromFontName(FONTNAME, 12);

        public static NSFont ReadOnlyBoldTextSmall
        {
            get
            {
                return NSFontManager.SharedFontManager.FontWithFamily(FONTNAME, NSFontTraitMask.Bold, 0, 12);
            }
        }

        public static readonly NSFont ReadOnlyText = NSFont.FromFontName(FONTNAME, 13);

        public static NSFont ReadOnlyBoldText
        {
            get
            {
                return NSFontManager.SharedFontManager.FontWithFamily(FONTNAME, NSFontTraitMask.Bold, 0, 13);
            }
        }

        public static readonly NSFont ReadTextLarge = NSFont.FromFontName(FONTNAME, 20);

        public static NSFont ReadTextLargeBold
        {
            get
            {
                return NSFontManager.SharedFontManager.FontWithFamily(FONTNAME, NSFontTraitMask.Bold, 0, 20);
            }
        }

        public static NSFont MonoSpacedFont
        {
            get
            {
                // FromFontName gives null when the font is missing, so the system font is used
                // instead.
                return NSFont.FromFontName("Courier New", 12) ?? NSFont.SystemFontOfSize(12);
            }
        }

        public static NSColor BackgroundGray
        {
            get
            {
                return AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground;
            }
        }

        public static NSColor ComponentColorEnabled
        {
            get
            {
                return AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorBackgroundControl");
            }
        }

        /// <summary>
        /// Uses the same color as BackgroundGray, so disabled components blend into the form
        /// background.
        /// </summary>
        public static NSColor ComponentColorDisabled
        {
            get
            {
                return AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground;
            }
        }
    }
}
