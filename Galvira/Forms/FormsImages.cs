/*
 * Loads images from the app bundle by name or by Keys value and caches them, optionally tinted
 * with a theme colour. Status icons are composed by drawing a tinted status image over a shared
 * mask image, and are cached in their own static fields. Every _GetImage call first compares the
 * current light/dark theme with the last one seen. On a change it empties the name cache and the
 * composed icons, so the next request rebuilds them with the new theme's colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.Mac;
using AppKit;
using CoreGraphics;
using System.IO;
using Foundation;
using Galvira.AppBase;
using Galvira.AppBase.Mac;

namespace Galvira.Forms
{
  public static class FormsImages
  {
    #region Nested classes

    public enum Keys : int { StatusWarn, StatusSync, StatusSuccess, StatusInfo, StatusFail, StatusMask, LargeCamera };
		#endregion


		#region Static Members

		/// <summary>
		/// Maps each key to the base file name of its resource. A key without an entry falls back
		/// to its enum name, but every key currently has an entry.
		/// </summary>
		static FormsImages()
		{
			g_vImages = new Dictionary<string, NSImage>();

			g_sAlternateNames = new Dictionary<Keys, string>()
			{
				{ Keys.StatusFail, "status_fail" },
				{ Keys.StatusMask, "status_mask" },
				{ Keys.StatusInfo, "status_info" },
				{ Keys.StatusSuccess, "status_success" },
				{ Keys.StatusSync, "status_sync" },
				{ Keys.StatusWarn, "status_warn" },
        { Keys.LargeCamera, "large_form_camera" }
			};
		}



    private static void TestAllKeys()
    {
      foreach (var nKey in Enum.GetValues(typeof(Keys)).Cast<Keys>())
      {
        var aImage = GetImage(nKey);
        if (aImage == null)
        {
          var sName2 = GetImageName(nKey);
        }
        else
        {
          var sName2 = GetImageName(nKey);
          var sFileName = sName2 + ".png";
          var sFileName2x = sName2 + "@2x.png";

          var aImage1 = Image.LoadImage(sFileName);
          Image.TestIsValidResultion(sFileName, aImage1);

          var aImage2 = Image.LoadImage(sFileName2x);
          Image.TestIsValidResultion(sFileName2x, aImage2);
        }
      }
    }

    internal static NSImage GetImage(string sName)
		{
			return _GetImage(sName);
		}


    internal static NSImage GetImage(Keys nKey)
    {
      return _GetImage(GetImageName(nKey));
    }


    /// <summary>
    /// Example: Keys.LargeCamera maps to "large_form_camera".
    /// </summary>
    private static string GetImageName(Keys nKey)
    {
      var sName = nKey.ToString();

      if (g_sAlternateNames.ContainsKey(nKey))
      {
        sName = g_sAlternateNames[nKey];
      }

      return sName;
    }


    public static NSImage LargeCamera
    {
      get
      {
        return GetImage(Keys.LargeCamera);
      }
    }


    /// <summary>
    /// Built lazily: the StatusFail image, tinted with the theme's error colour, is combined with
    /// the StatusMask image. The result is kept until _ClearCache resets the field.
    /// </summary>
    public static NSImage StatusFailIcon
		{
			get
			{
				if (g_aStatusFailIcon == null)
				{
          var aTint = AppTheme.Singleton.ShinyColorIconError;
          var aRedIcon = GetImage(Keys.StatusFail, aTint);
          g_aStatusFailIcon = Image.CombineImages(GetImage(Keys.StatusMask), aRedIcon, null);
        }

				return g_aStatusFailIcon;
			}
		}


    public static NSImage StatusInfoIcon
    {
      get
      {
        if (g_aStatusInfoIcon == null)
        {
          var aTint = AppTheme.Singleton.ShinyColorIconInfo;
          var aBlueIcon = GetImage(Keys.StatusInfo, aTint);
          g_aStatusInfoIcon = Image.CombineImages(GetImage(Keys.StatusMask), aBlueIcon, null);
        }

        return g_aStatusInfoIcon;
      }
    }


    public static NSImage StatusSuccessIcon
		{
			get
			{
				if (g_aStatusSuccessIcon == null)
        {
          var aTint = AppTheme.Singleton.ShinyColorIconSuccess;
          var aGreenIcon = GetImage(Keys.StatusSuccess, aTint);
          g_aStatusSuccessIcon = Image.CombineImages(GetImage(Keys.StatusMask), aGreenIcon, null);
        }

				return g_aStatusSuccessIcon;
			}
		}


		public static NSImage StatusSyncIcon
		{
			get
			{
				if (g_aStatusSyncIcon == null)
        {
          // Uses the same info tint as StatusInfoIcon, but with the sync image.
          var aTint = AppTheme.Singleton.ShinyColorIconInfo;
          var aBlueIcon = GetImage(Keys.StatusSync, aTint);
          g_aStatusSyncIcon = Image.CombineImages(GetImage(Keys.StatusMask), aBlueIcon, null);
        }

				return g_aStatusSyncIcon;
			}
		}


		public static NSImage StatusWarnIcon
		{
			get
			{
				if (g_aStatusWarnIcon == null)
        {
          var aTint = AppTheme.Singleton.ShinyColorIconWarn;
          var aYellowIcon = GetImage(Keys.StatusWarn, aTint);
          g_aStatusWarnIcon = Image.CombineImages(GetImage(Keys.StatusMask), aYellowIcon, null);
        }

				return g_aStatusWarnIcon;
			}
		}


		#endregion Static Members



		#region Private Static Members

		static Dictionary<Keys, string> g_sAlternateNames;

		/// <summary>
		/// Starts false, so the first call under a light theme clears the still-empty cache and
		/// records the theme.
		/// </summary>
		static bool g_sIsLightTheme;

		static Dictionary<string, NSImage> g_vImages;
		static NSImage g_aStatusFailIcon;
    static NSImage g_aStatusInfoIcon;
    static NSImage g_aStatusSuccessIcon;
		static NSImage g_aStatusSyncIcon;
		static NSImage g_aStatusWarnIcon;


    /// <summary>
    /// Resolves the name through the main bundle. A missing file gives an empty NSImage rather than
    /// null.
    /// </summary>
    private static NSImage LoadImage(string sName)
    {
      var sPath = NSBundle.MainBundle.PathForImageResource(sName);

      if (!File.Exists(sPath))
      {
        return new NSImage();
      }
      else
      {
        return new NSImage(sPath);
      }
    }

    private static void _CheckCacheValid()
		{
      if (g_sIsLightTheme != AppTheme.Singleton.IsLightTheme)
      {
        _ClearCache();
        g_sIsLightTheme = AppTheme.Singleton.IsLightTheme;
      }
    }

    private static void _ClearCache()
    {
      g_vImages.Clear();
      g_aStatusFailIcon = null;
      g_aStatusInfoIcon = null;
      g_aStatusSuccessIcon = null;
      g_aStatusSyncIcon = null;
      g_aStatusWarnIcon = null;
    }

    /// <summary>
    /// The cache key is the name plus the tint's string form, so "status_fail" untinted and tinted
    /// are separate entries. The tint is applied before storing. Null results are not cached, so a
    /// missing image is looked up again on every call.
    /// </summary>
    static NSImage _GetImage(string sName, NSColor aTint = null)
		{
      _CheckCacheValid();

			if (sName == null)
			{
				return null;
			}

			NSImage aImage = null;
      var sCacheName = sName;
      if (aTint != null)
      {
        sCacheName += aTint;
      }

			if (!g_vImages.TryGetValue(sCacheName, out aImage))
			{
				aImage = Image.LoadImage(sName);

        if (aImage != null && aTint != null)
        {
          aImage = Image.TintImage(aImage, aTint);
				}

				if (aImage != null)
				{
					g_vImages.Add(sCacheName, aImage);
				}
			}

			return aImage;
		}




    public static NSImage GetImage(Keys nKey, NSColor aColor)
    {
      return _GetImage(GetImageName(nKey), aColor);
    }


    /// <summary>
    /// Sets Template on the cached instance itself, so later untinted GetImage calls for the same
    /// key return the template-flagged image too.
    /// </summary>
    public static NSImage GetTemplate(Keys nKey)
    {
      var aImage = _GetImage(GetImageName(nKey));
      if (aImage != null)
      {
        aImage.Template = true; // so it adapts to theme
      }

      return aImage;
    }

		#endregion Private Static Members
	}
}
