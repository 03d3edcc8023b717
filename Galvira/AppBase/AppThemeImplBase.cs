using System;
using System.Reflection;
using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The theme: colours (of type <typeparamref name="TColor"/>), fonts and the font scale.
	/// Every theme name (AppTheme, AppThemeImpl, AppThemeColor, App.UiTheme) reaches the one object in <see cref="Singleton"/>.
	/// </summary>
	public abstract class AppThemeImplBase<TColor>
		{
		private static AppThemeImplBase<TColor> g_aSingleton;

		/// <summary>
		/// The theme of the app. The only colour type here is NSColor, whose theme is <see cref="AppTheme"/>
		/// (made with the theme and font scale of the settings). The theme factory loads another theme into this same object;
		/// setting it (as the start window does with the factory's result) keeps that one object.
		/// </summary>
		public static AppThemeImplBase<TColor> Singleton
			{
			get
				{
				if (g_aSingleton == null)
					{
					g_aSingleton = (AppThemeImplBase<TColor>)(object)new AppTheme();
					}
				return g_aSingleton;
				}
			set
				{
				g_aSingleton = value;
				}
			}

		/// <summary>
		/// The name of the loaded theme (an <see cref="AppThemeChoice.AssetName"/>).
		/// </summary>
		public string AssetName { get; protected set; }

		/// <summary>
		/// Factor by which fonts and font-dependent sizes grow (1 = normal size).
		/// </summary>
		public double FontScale { get; protected set; } = 1.0;

		/// <summary>
		/// True for the light theme, false for the dark one.
		/// </summary>
		public bool IsLightTheme { get; protected set; } = true;

		/// <summary>
		/// Scales a size given for normal font size to the current font scale.
		/// </summary>
		public double ScaleToFontScale(double nValue)
			{
			return nValue * FontScale;
			}

		/// <summary>
		/// The font of the given kind.
		/// </summary>
		public abstract NSFont GetFont(AppThemeFonts nFont);

		/// <summary>
		/// The font of the given kind in the given weight (an NSFontWeight value).
		/// </summary>
		public NSFont GetFont(AppThemeFonts nFont, nfloat nWeight)
			{
			return NSFont.SystemFontOfSize(GetFont(nFont).PointSize, nWeight);
			}

		/// <summary>
		/// The height of a line of text in the font, in whole points.
		/// </summary>
		public int GetLineHeight(NSFont aFont)
			{
			return (int)Math.Ceiling((double)(aFont.Ascender - aFont.Descender + aFont.Leading));
			}

		/// <summary>
		/// The colour held by the property of this name (e.g. "ShinyColorDivider"); default when there is none.
		/// </summary>
		public TColor GetColorByName(string sName)
			{
			PropertyInfo aProperty = string.IsNullOrEmpty(sName) ? null : GetType().GetProperty(sName, typeof(TColor));
			if (aProperty == null)
				{
				return default(TColor);
				}
			return (TColor)aProperty.GetValue(this);
			}

		/// <summary>
		/// The colour held by the property of this name; the given colour when the theme has none of that name.
		/// </summary>
		public TColor GetColorByName(string sName, TColor aDefault)
			{
			PropertyInfo aProperty = string.IsNullOrEmpty(sName) ? null : GetType().GetProperty(sName, typeof(TColor));
			if (aProperty == null)
				{
				return aDefault;
				}
			TColor aColor = (TColor)aProperty.GetValue(this);
			return aColor == null ? aDefault : aColor;
			}

		/// <summary>Primary text.</summary>
		public TColor ShinyColorTextPrimary { get; protected set; }
		/// <summary>Secondary text.</summary>
		public TColor ShinyColorTextSecondary { get; protected set; }
		/// <summary>Divider lines and borders.</summary>
		public TColor ShinyColorDivider { get; protected set; }
		/// <summary>Window background.</summary>
		public TColor ShinyColorBackground { get; protected set; }
		/// <summary>Background of an empty area (behind lists and cards).</summary>
		public TColor ShinyColorBackgroundEmpty { get; protected set; }
		/// <summary>Background of a card (a list's cell).</summary>
		public TColor ShinyColorBackgroundCard { get; protected set; }
		/// <summary>The colour opposite to the background (borders drawn against it).</summary>
		public TColor ShinyColorInverseBackground { get; protected set; }
		/// <summary>Background of every other row.</summary>
		public TColor ShinyColorAlternateRow { get; protected set; }
		/// <summary>Background of a panel's frame (the side expander beside a list).</summary>
		public TColor ShinyColorBackgroundPanelFrame { get; protected set; }
		/// <summary>Text and icons on a panel's frame.</summary>
		public TColor ShinyColorTextPanelFrame { get; protected set; }
		/// <summary>Selection in the navigation sidebar.</summary>
		public TColor ShinyColorMacNavigationSelection { get; protected set; }
		/// <summary>A positive amount.</summary>
		public TColor ShinyColorTextPlusAmount { get; protected set; }
		/// <summary>A negative amount.</summary>
		public TColor ShinyColorTextMinusAmount { get; protected set; }
		/// <summary>Text on the accent colour.</summary>
		public TColor ShinyColorBrandingAccentText { get; protected set; }
		/// <summary>Background of panels and banners.</summary>
		public TColor ShinyColorBackgroundPanel { get; protected set; }
		/// <summary>Background of a selected row.</summary>
		public TColor ShinyColorBackgroundSelected { get; protected set; }
		/// <summary>Background of an enabled control.</summary>
		public TColor ShinyColorBackgroundControl { get; protected set; }
		/// <summary>Background of a tab or tool bar.</summary>
		public TColor ShinyColorBackgroundTabbar { get; protected set; }
		/// <summary>Branding colour.</summary>
		public TColor ShinyColorBranding { get; protected set; }
		/// <summary>Text on the branding colour.</summary>
		public TColor ShinyColorBrandingText { get; protected set; }
		/// <summary>Accent colour (links, active icons).</summary>
		public TColor ShinyColorBrandingAccent { get; protected set; }
		/// <summary>Error icon.</summary>
		public TColor ShinyColorIconError { get; protected set; }
		/// <summary>Info icon.</summary>
		public TColor ShinyColorIconInfo { get; protected set; }
		/// <summary>Success icon.</summary>
		public TColor ShinyColorIconSuccess { get; protected set; }
		/// <summary>Warning icon.</summary>
		public TColor ShinyColorIconWarn { get; protected set; }

		/// <summary>Icon of a plain message.</summary>
		public TColor ShinyMessageNoneIconColor { get; protected set; }
		/// <summary>Text of a plain message.</summary>
		public TColor ShinyMessageNoneTextColor { get; protected set; }
		/// <summary>Icon of a branding message.</summary>
		public TColor ShinyMessageBrandingIconColor { get; protected set; }
		/// <summary>Background of a branding message.</summary>
		public TColor ShinyMessageBrandingBackColor { get; protected set; }
		/// <summary>Text of a branding message.</summary>
		public TColor ShinyMessageBrandingTextColor { get; protected set; }
		/// <summary>Icon of an info message.</summary>
		public TColor ShinyMessageInfoIconColor { get; protected set; }
		/// <summary>Background of an info message.</summary>
		public TColor ShinyMessageInfoBackColor { get; protected set; }
		/// <summary>Text of an info message.</summary>
		public TColor ShinyMessageInfoTextColor { get; protected set; }
		/// <summary>Icon of a warning message.</summary>
		public TColor ShinyMessageWarnIconColor { get; protected set; }
		/// <summary>Background of a warning message.</summary>
		public TColor ShinyMessageWarnBackColor { get; protected set; }
		/// <summary>Text of a warning message.</summary>
		public TColor ShinyMessageWarnTextColor { get; protected set; }
		/// <summary>Icon of an error message.</summary>
		public TColor ShinyMessageErrorIconColor { get; protected set; }
		/// <summary>Background of an error message.</summary>
		public TColor ShinyMessageErrorBackColor { get; protected set; }
		/// <summary>Text of an error message.</summary>
		public TColor ShinyMessageErrorTextColor { get; protected set; }
		/// <summary>Background of a success message.</summary>
		public TColor ShinyMessageSuccessBackColor { get; protected set; }
		/// <summary>Text of a success message.</summary>
		public TColor ShinyMessageSuccessTextColor { get; protected set; }
		}
	}
