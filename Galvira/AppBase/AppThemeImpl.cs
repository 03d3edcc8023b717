/*
 * Holds the Mac theme's colours as NSColor values and picks system fonts by font kind. The
 * constructor fills in the light colours. LoadAsset later switches the same object between light
 * and dark and sets the font scale, so anything holding this object sees the change. _SetColors
 * sets the base colours first and then the message colours, which copy some of them. GetFont
 * chooses a base point size and weight, then scales it through ScaleToFontScale from the base
 * class.
 */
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
			// Filling in the colours here lets the theme be used before any LoadAsset call;
			// AssetName is set to match them.
			_SetColors(true);
			AssetName = AppThemeChoice.LIGHT;
			}

		/// <summary>
		/// Loads the theme of this name (<see cref="AppThemeChoice.DARK"/> gives the dark colours, any other the light ones) and the font scale into this object.
		/// </summary>
		public void LoadAsset(string sAssetName, double nFontScale)
			{
			// Only the exact DARK name picks dark; null, empty or unknown names fall back to
			// light.
			bool fLight = sAssetName != AppThemeChoice.DARK;
			_SetColors(fLight);
			IsLightTheme = fLight;
			// The stored name is normalised, so loading "Blue" leaves AssetName as "Light", the
			// same as IsLightTheme.
			AssetName = fLight ? AppThemeChoice.LIGHT : AppThemeChoice.DARK;
			// A zero, negative or NaN scale gives 1.0, because the comparison is false for each;
			// 1.2 is kept as is.
			FontScale = nFontScale > 0 ? nFontScale : 1.0;
			}

		/// <summary>
		/// Each call assigns every colour property, so no colour from the earlier variant stays
		/// behind after switching.
		/// </summary>
		private void _SetColors(bool fLight)
			{
			ShinyColorTextPrimary = Color.FromHex(fLight ? "#1D1D1F" : "#F5F5F7");
			ShinyColorTextSecondary = Color.FromHex(fLight ? "#6E6E73" : "#A1A1A6");
			ShinyColorDivider = Color.FromHex(fLight ? "#D1D1D6" : "#3A3A3C");
			ShinyColorBackground = Color.FromHex(fLight ? "#FFFFFF" : "#1E1E1E");
			ShinyColorBackgroundEmpty = Color.FromHex(fLight ? "#F5F5F7" : "#161617");
			ShinyColorBackgroundCard = Color.FromHex(fLight ? "#FFFFFF" : "#2C2C2E");
			ShinyColorInverseBackground = Color.FromHex(fLight ? "#000000" : "#FFFFFF");
			ShinyColorAlternateRow = Color.FromHex(fLight ? "#F7F7F9" : "#242426");
			ShinyColorBackgroundPanel = Color.FromHex(fLight ? "#F5F5F7" : "#2C2C2E");
			ShinyColorBackgroundPanelFrame = Color.FromHex(fLight ? "#ECECEF" : "#262628");
			ShinyColorTextPanelFrame = Color.FromHex(fLight ? "#6E6E73" : "#A1A1A6");
			ShinyColorBackgroundSelected = Color.FromHex(fLight ? "#DCE8FA" : "#1C3A5E");
			ShinyColorMacNavigationSelection = Color.FromHex(fLight ? "#DCE8FA" : "#1C3A5E");
			ShinyColorBackgroundControl = Color.FromHex(fLight ? "#FFFFFF" : "#3A3A3C");
			ShinyColorBackgroundTabbar = Color.FromHex(fLight ? "#F2F2F7" : "#252527");
			ShinyColorBranding = Color.FromHex(fLight ? "#1F5FAD" : "#2A6FC4");
			// Text on the branding colour and on the accent colour is white in both variants.
			ShinyColorBrandingText = Color.FromHex("#FFFFFF");
			ShinyColorBrandingAccent = Color.FromHex(fLight ? "#0A64D6" : "#409CFF");
			ShinyColorBrandingAccentText = Color.FromHex("#FFFFFF");
			ShinyColorTextPlusAmount = Color.FromHex(fLight ? "#248A3D" : "#30D158");
			ShinyColorTextMinusAmount = Color.FromHex(fLight ? "#D70015" : "#FF453A");
			ShinyColorIconError = Color.FromHex(fLight ? "#D70015" : "#FF453A");
			ShinyColorIconInfo = Color.FromHex(fLight ? "#0A64D6" : "#409CFF");
			ShinyColorIconSuccess = Color.FromHex(fLight ? "#248A3D" : "#30D158");
			ShinyColorIconWarn = Color.FromHex(fLight ? "#C27C00" : "#FFD60A");

			// These message colours copy base colours set above in this call, so they must stay
			// after them; moved earlier, they would take the previous variant's values, or unset
			// ones on the first call.
			ShinyMessageNoneIconColor = ShinyColorTextSecondary;
			ShinyMessageNoneTextColor = ShinyColorTextPrimary;
			ShinyMessageBrandingIconColor = ShinyColorBrandingText;
			ShinyMessageBrandingBackColor = ShinyColorBranding;
			ShinyMessageBrandingTextColor = ShinyColorBrandingText;
			ShinyMessageInfoIconColor = ShinyColorIconInfo;
			// Info, warning, error and success messages get their own background and text colours
			// rather than reusing base ones.
			ShinyMessageInfoBackColor = Color.FromHex(fLight ? "#E5F0FD" : "#0B2A4F");
			ShinyMessageInfoTextColor = Color.FromHex(fLight ? "#0B3F84" : "#B8D8FF");
			ShinyMessageWarnIconColor = ShinyColorIconWarn;
			ShinyMessageWarnBackColor = Color.FromHex(fLight ? "#FFF4DB" : "#3D2E00");
			ShinyMessageWarnTextColor = Color.FromHex(fLight ? "#6B4600" : "#FFE08A");
			ShinyMessageErrorIconColor = ShinyColorIconError;
			ShinyMessageErrorBackColor = Color.FromHex(fLight ? "#FDE7E9" : "#4A0D12");
			ShinyMessageErrorTextColor = Color.FromHex(fLight ? "#8A000E" : "#FFB3B8");
			ShinyMessageSuccessBackColor = Color.FromHex(fLight ? "#E3F5E8" : "#0F3A1B");
			ShinyMessageSuccessTextColor = Color.FromHex(fLight ? "#145A28" : "#A8E6B8");
			}

		/// <summary>
		/// The system font in the size (and weight) of the given kind, scaled by the font scale.
		/// </summary>
		public override NSFont GetFont(AppThemeFonts nFont)
			{
			double nSize;
			bool fBold = false;
			// Any font kind not listed below falls to the default: 13 points, regular weight.
			switch (nFont)
				{
				case AppThemeFonts.Small:
				case AppThemeFonts.Caption01:
				case AppThemeFonts.MediumSubText:
				case AppThemeFonts.FIELD_ERROR:
				case AppThemeFonts.ToolTip:
				case AppThemeFonts.ListSubtitle:
				case AppThemeFonts.Label2:
					nSize = 11;
					break;
				case AppThemeFonts.MediumSmall:
					nSize = 12;
					break;
				case AppThemeFonts.Header:
				case AppThemeFonts.Heading:
					nSize = 15;
					fBold = true;
					break;
				case AppThemeFonts.Big:
					nSize = 17;
					break;
				case AppThemeFonts.BigBold:
					nSize = 17;
					fBold = true;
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

			// The scaled size is cast to nfloat for AppKit; for example, Heading at scale 1.2
			// gives 15 × 1.2 = 18 points, bold.
			nfloat nScaled = (nfloat)ScaleToFontScale(nSize);
			return fBold ? NSFont.BoldSystemFontOfSize(nScaled) : NSFont.SystemFontOfSize(nScaled);
			}
		}
	}
