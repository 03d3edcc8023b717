using System;
using AppKit;
using Galvira.Mac;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The Mac theme: the light theme's colours as NSColor and the system font in a size per font kind.
	/// </summary>
	public abstract class AppThemeImpl : AppThemeImplBase<NSColor>
		{
		/// <summary>
		/// Sets the light theme's colours.
		/// </summary>
		protected AppThemeImpl()
			{
			ShinyColorTextPrimary = Color.FromHex("#1D1D1F");
			ShinyColorTextSecondary = Color.FromHex("#6E6E73");
			ShinyColorDivider = Color.FromHex("#D1D1D6");
			ShinyColorBackground = Color.FromHex("#FFFFFF");
			ShinyColorBackgroundPanel = Color.FromHex("#F5F5F7");
			ShinyColorBackgroundSelected = Color.FromHex("#DCE8FA");
			ShinyColorBackgroundControl = Color.FromHex("#FFFFFF");
			ShinyColorBackgroundTabbar = Color.FromHex("#F2F2F7");
			ShinyColorBranding = Color.FromHex("#1F5FAD");
			ShinyColorBrandingText = Color.FromHex("#FFFFFF");
			ShinyColorBrandingAccent = Color.FromHex("#0A64D6");
			ShinyColorIconError = Color.FromHex("#D70015");
			ShinyColorIconInfo = Color.FromHex("#0A64D6");
			ShinyColorIconSuccess = Color.FromHex("#248A3D");
			ShinyColorIconWarn = Color.FromHex("#C27C00");

			ShinyMessageNoneIconColor = ShinyColorTextSecondary;
			ShinyMessageNoneTextColor = ShinyColorTextPrimary;
			ShinyMessageBrandingIconColor = ShinyColorBrandingText;
			ShinyMessageBrandingBackColor = ShinyColorBranding;
			ShinyMessageBrandingTextColor = ShinyColorBrandingText;
			ShinyMessageInfoIconColor = ShinyColorIconInfo;
			ShinyMessageInfoBackColor = Color.FromHex("#E5F0FD");
			ShinyMessageInfoTextColor = Color.FromHex("#0B3F84");
			ShinyMessageWarnIconColor = ShinyColorIconWarn;
			ShinyMessageWarnBackColor = Color.FromHex("#FFF4DB");
			ShinyMessageWarnTextColor = Color.FromHex("#6B4600");
			ShinyMessageErrorIconColor = ShinyColorIconError;
			ShinyMessageErrorBackColor = Color.FromHex("#FDE7E9");
			ShinyMessageErrorTextColor = Color.FromHex("#8A000E");
			ShinyMessageSuccessBackColor = Color.FromHex("#E3F5E8");
			ShinyMessageSuccessTextColor = Color.FromHex("#145A28");
			}

		/// <summary>
		/// The system font in the size (and weight) of the given kind, scaled by the font scale.
		/// </summary>
		public override NSFont GetFont(AppThemeFonts nFont)
			{
			double nSize;
			bool fBold = false;
			switch (nFont)
				{
				case AppThemeFonts.Small:
				case AppThemeFonts.Caption01:
				case AppThemeFonts.MediumSubText:
				case AppThemeFonts.FIELD_ERROR:
					nSize = 11;
					break;
				case AppThemeFonts.Large:
				case AppThemeFonts.TextBig:
				case AppThemeFonts.MediumHeader:
					nSize = 15;
					break;
				case AppThemeFonts.NormalMediumBold:
				case AppThemeFonts.GROUPHEADER:
					nSize = 13;
					fBold = true;
					break;
				default:
					nSize = 13;
					break;
				}

			nfloat nScaled = (nfloat)ScaleToFontScale(nSize);
			return fBold ? NSFont.BoldSystemFontOfSize(nScaled) : NSFont.SystemFontOfSize(nScaled);
			}
		}
	}
