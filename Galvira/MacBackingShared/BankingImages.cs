/*
 * Loads named images for the Mac UI, caches them by name plus tint, and builds model icons with
 * status overlays. GetModelIcon picks a tint, gets the base tool icon, and for an overlay kind
 * hands it to a CreateDarkOverlay builder. Each builder tints the icon and combines it with a
 * shared mask and a status overlay image. Every asset lookup goes through _GetImage. It first
 * checks whether the app's light/dark theme has flipped and, if so, empties both caches, so images
 * cached under one theme are never served under the other.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using CoreText;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.BankingForms;

using Galvira.Mac;
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
	internal static class BankingImages
	{
		//=================================================================================
		// Enums
		//=================================================================================

		public enum Keys
		{
			LargeInfo,
		}

		/// <summary>
		/// Holds images per statement entry flag; it is cleared together with g_vImages whenever
		/// the theme changes.
		/// </summary>
		private static Dictionary<FinModel.AcctStmtEntryFlag, NSImage> g_vAcctStmtImages = new Dictionary<FinModel.AcctStmtEntryFlag, NSImage>();
		/// <summary>
		/// The key is the asset name joined to the tint's string form; with no tint, null
		/// concatenates to nothing and the key is just the name.
		/// </summary>
		private static Dictionary<string, NSImage> g_vImages = new Dictionary<string, NSImage>();
		/// <summary>
		/// Last theme state the caches were filled under, compared on every lookup by
		/// _CheckCacheValid.
		/// </summary>
		private static bool g_sIsLightTheme = true;
		/// <summary>
		/// Optional per-key asset names; a key without an entry uses its enum member name.
		/// </summary>
		private static Dictionary<Keys, string> g_sAlternateNames = new Dictionary<Keys, string>();

		//=================================================================================
		// Testing
		//=================================================================================

		private static void TestAllKeys()
		{
			// For each key whose image loads, both the plain PNG and the @2x PNG are loaded and
			// passed to the resolution check; a key that fails to load only has its name computed.
			foreach (BankingImages.Keys aKey in Enum.GetValues(typeof(Keys)))
			{
				NSImage aImage = GetImage(aKey);
				if (aImage == null)
				{
					String sName = BankingImages.GetImageName(aKey);
				}
				else
				{
					string sName = BankingImages.GetImageName(aKey);
					string sFileName = sName + ".png";
					string sAssetName = sName + "@2x.png";

					NSImage image = Mac.Image.LoadImage(sFileName);
					Image.TestIsValidResultion(sFileName, image);

					NSImage imageAsset = Mac.Image.LoadImage(sAssetName);
					Image.TestIsValidResultion(sAssetName, imageAsset);
				}
			}
		}

		//=================================================================================
		// Get Images
		//=================================================================================

		internal static NSImage GetImage(Keys nKey)
		{
			// Resolves the key to an asset name, then loads it untinted through the theme-aware
			// cache.
			string sName = GetImageName(nKey);
			return _GetImage(sName);
		}

		private static string GetImageName(Keys nKey)
		{
			string sName = nKey.ToString();
			// For example, LargeInfo with no alternate entry resolves to "LargeInfo".
			if (g_sAlternateNames.ContainsKey(nKey))
			{
				sName = g_sAlternateNames[nKey];
			}
			return sName;
		}

		//=================================================================================
		// Model Icon
		//=================================================================================

		public static NSImage GetModelIcon(ModelObject aModelObject, NSColor tTintColor = null)
		{
			// With no tint given, the icon uses the theme's secondary text color.
			if(tTintColor == null)				
				tTintColor = AppTheme.Singleton.ShinyColorTextSecondary;

			if (aModelObject.IsGhost)
			{
				// Ghost objects blend the tint halfway toward the background color, so their icons
				// look dimmed against it.
				tTintColor = AppTheme.Singleton.ShinyColorBackground.BlendedColor(0.5f, tTintColor);
			}

			NSImage imageIconBase = FinModelImages.GetToolImage(FormIconsSourceCollection.Singleton, aModelObject.IconName, tTintColor);
			NSImage imageIcon = imageIconBase;
			// An overlay value not listed here, including none, returns the base icon unchanged;
			// the cancel overlay is reached only by calling CreateDarkOverlayCancelImage directly.
			switch (aModelObject.IconOverlay)
			{
				case ModelIconOverlay.Failure:
					imageIcon = CreateDarkOverlayFailImage(imageIconBase, tTintColor); break;
				case ModelIconOverlay.Warning:
					imageIcon = CreateDarkOverlayWarnImage(imageIconBase, tTintColor); break;
				case ModelIconOverlay.Sync:
					imageIcon = CreateDarkOverlaySyncImage(imageIconBase, tTintColor); break;
				case ModelIconOverlay.Success:
					// Success is the only case here whose overlay gets its own color instead of
					// keeping the asset's colors.
					imageIcon = CreateDarkOverlaySuccessImage(imageIconBase, tTintColor, AppTheme.Singleton.ShinyColorIconSuccess); break;
				case ModelIconOverlay.Info:
					imageIcon = CreateDarkOverlayInfoImage(imageIconBase, tTintColor); break;
			}
			return imageIcon;
		}

		//=================================================================================
		// Custom Create Images
		//=================================================================================

		public static NSImage CreateDarkOverlayWarnImage(NSImage aUIImage, NSColor aIconColor)
		{
			// Only the base icon is tinted; the warning overlay keeps its own asset colors, and
			// the mask and overlay are passed after the icon as in the other builders.
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlayWarn");
			return Image.CombineImages(Image.TintImage(aUIImage, aIconColor), imageMask, imageOverlay);
		}

		public static NSImage CreateDarkOverlayInfoImage(NSImage aUIImage, NSColor aIconColor)
		{
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlayInfo");
			// Unlike the warn, sync and fail builders, the info overlay is recolored with the
			// theme's info color before combining.
			imageOverlay = Image.TintImage(imageOverlay, AppTheme.Singleton.ShinyColorIconInfo);
			return Image.CombineImages(Image.TintImage(aUIImage, aIconColor), imageMask, imageOverlay);
		}

		public static NSImage CreateDarkOverlayCancelImage(NSImage aUIImage, NSColor aIconColor, NSColor aCancelColor)
		{
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlayCancel");
			NSImage imageIcon = Image.TintImage(aUIImage, aIconColor);
			// Both layers are tinted, the icon with the icon color and the overlay with the
			// caller's cancel color.
			NSImage imageOverlayColored = Image.TintImage(imageOverlay, aCancelColor);
			return Image.CombineImages(imageIcon, imageMask, imageOverlayColored);
		}

		public static NSImage CreateDarkOverlaySuccessImage(NSImage aUIImage, NSColor aIconColor, NSColor aSuccessColor)
		{
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlaySuccess");
			NSImage imageIcon = Image.TintImage(aUIImage, aIconColor);
			NSImage imageOverlayColored = Image.TintImage(imageOverlay, aSuccessColor);
			return Image.CombineImages(imageIcon, imageMask, imageOverlayColored);
		}

		public static NSImage CreateDarkOverlaySyncImage(NSImage aUIImage, NSColor aIconColor)
		{
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlaySync");
			return Image.CombineImages(Image.TintImage(aUIImage, aIconColor), imageMask, imageOverlay);
		}

		public static NSImage CreateDarkOverlayFailImage(NSImage aUIImage, NSColor aIconColor)
		{
			NSImage imageMask = BankingImages._GetImage("OverlayMask");
			NSImage imageOverlay = BankingImages._GetImage("OverlayFail");
			return Image.CombineImages(Image.TintImage(aUIImage, aIconColor), imageMask, imageOverlay);
		}

		//=================================================================================
		// Utilities
		//=================================================================================

		private static NSImage _GetImage(string sName, NSColor aTint = null)
		{
			// Runs before the lookup so an image cached under the previous theme is dropped rather
			// than returned.
			_CheckCacheValid();

			NSImage aImage = null;

			string sKey = sName + aTint;
			if (g_vImages.TryGetValue(sKey, out aImage) == false)
			{
				// On a cache miss the asset is loaded, then tinted when a tint was given.
				aImage = Mac.Image.LoadImage(sName);
				if (aImage != null)
				{
					if (aTint != null)
					{
						aImage = Mac.Image.TintImage(aImage, aTint);
					}
				}
				// A failed load is not cached, so each later call retries the load and returns
				// null again.
				if (aImage != null)
				{
					g_vImages.Add(sKey, aImage);
				}
			}
			return aImage;
		}

		private static void _CheckCacheValid()
		{
			// Detects a theme switch by comparing the remembered state with the current theme.
			if (g_sIsLightTheme != AppTheme.Singleton.IsLightTheme)
			{
				_ClearCache();
				// Updated after clearing so the caches refill under the new theme.
				g_sIsLightTheme = AppTheme.Singleton.IsLightTheme;
			}
		}

		private static void _ClearCache()
		{
			g_vAcctStmtImages.Clear();
			g_vImages.Clear();
		}
	}
}
