using AppKit;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Mac;
using Galvira.StartForms;

namespace Galvira.SuperWallet
{
	/// <summary>
	/// Class to cache all the images needed in SWAT.
	/// </summary>
	public static class SwatImages
	{
		/////////////////////////////////////////////////////////////////////////////
		#region Properties 
		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the app icon image.
		/// </summary>
		/// <value>The app icon.</value>
		public static NSImage AppIcon
		{
			// Read from the application on every call and never cached, so no theme check applies.
			get
			{
				return NSApplication.SharedApplication.ApplicationIconImage;
			}
		}
		/// <summary>
		/// Gets the caption image.
		/// </summary>
		/// <value>The caption image.</value>
		public static NSImage CaptionImage
		{
			get
			{
				return _GetImage("Caption", ref g_aCaptionImage);
			}
		}
		/// <summary>
		/// Gets the Tiny add image from font.
		/// </summary>
		/// <value>The add image.</value>
		public static NSImage TinyAddImage
		{
			get
			{
				// Font-based icons are fetched on every call with the current theme colour, so
				// they need no entry in the theme cache below.
				return FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "FormAdd", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the back drop image.
		/// </summary>
		/// <value>The back drop image.</value>
		public static NSImage BackDrop
		{
			get
			{
				return _GetImage("BackDrop", ref g_aBackDropImage);
			}
		}
		/// <summary>
		/// Gets the login information image.
		/// </summary>
		/// <value>The login information image.</value>
		public static NSImage LoginInfo
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Info, AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the login check image.
		/// </summary>
		/// <value>The login check image.</value>
		public static NSImage LoginCheck
		{
			get
			{
				return _GetImage("LoginCheck", ref g_aLoginCheckImage);
			}
		}
		/// <summary>
		/// Gets the touch ID image.
		/// </summary>
		/// <value>The touch ID image.</value>
		public static NSImage TouchID
		{
			get
			{
				return _GetImage("TouchID", ref g_aTouchIDImage);
			}
		}
		/// <summary>
		/// Gets green tinted touch ID image.
		/// </summary>
		/// <value>The touch ID image.</value>
		public static NSImage TouchIDGreen
		{
			get
			{
				// _GetImage loads TouchID into this same field through ref, then the outer
				// assignment replaces it with the tinted copy, so g_aTouchIDImage keeps its own
				// cache untouched.
				g_aTouchIDGreenImage ??= _GetImage("TouchID", ref g_aTouchIDGreenImage).TintImage(AppTheme.Singleton.ShinyColorTextPlusAmount);
				return g_aTouchIDGreenImage;
			}
		}
		/// <summary>
		/// Gets the cloud image.
		/// </summary>
		/// <value>The cloud image.</value>
		public static NSImage Cloud
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "FormCloud", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the add state image.
		/// </summary>
		/// <value>The add state image.</value>
		public static NSImage CloudAddStateImage
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("StartFormImages.bin", "CloudAdd", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the download state image.
		/// </summary>
		/// <value>The download state image.</value>
		public static NSImage CloudDownloadStateImage
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("StartFormImages.bin", "CloudPull", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the upload state image.
		/// </summary>
		/// <value>The upload state image.</value>
		public static NSImage CloudUploadStateImage
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("StartFormImages.bin", "CloudPush", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the OK state image.
		/// </summary>
		/// <value>The OK state image.</value>
		public static NSImage CloudOkStateImage
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("StartFormImages.bin", "CloudOK", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		/// <summary>
		/// Gets the unknwon state image.
		/// </summary>
		/// <value>The unknown state image.</value>
		public static NSImage CloudUnknown
		{
			get
			{
				return FormIconsSourceCollection.Singleton.GetImage("StartFormImages.bin", "CloudUnknown", AppTheme.Singleton.ShinyColorTextPrimary);
			}
		}
		#endregion


		/////////////////////////////////////////////////////////////////////////////
		#region Private helpers
		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Clears the cache.
		/// </summary>
		private static void _ClearCache()
		{
			// Every cached field must be listed here, or a theme switch would leave an image
			// tinted for the old theme.
			g_aCaptionImage = null;
			g_aLoginCheckImage = null;
			g_aTouchIDImage = null;
			g_aTouchIDGreenImage = null;
			g_aBackDropImage = null;
		}
		/// <summary>
		/// Checks the cache valid.
		/// </summary>
		private static void _CheckCacheValid()
		{
			// Starts from true, so the first call under a dark theme clears the still empty cache
			// and records the theme.
			if (g_sIsLightTheme != AppTheme.Singleton.IsLightTheme)
			{
				_ClearCache();
				g_sIsLightTheme = AppTheme.Singleton.IsLightTheme;
			}
		}
		/// <summary>
		/// Gets the image tinting as necessary.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="sName">name.</param>
		/// <param name="aImage">image.</param>
		private static NSImage _GetImage(string sName, ref NSImage aImage)
		{
			// Runs before the null test, so after a theme switch the slot is empty and the image
			// is reloaded with the matching tint.
			_CheckCacheValid();
			if (aImage == null)
			{
				aImage = Image.LoadImage(sName);
				// The light theme uses the image as loaded; the dark theme tints it with the
				// primary text colour before it is cached.
				if (!AppTheme.Singleton.IsLightTheme)
				{
					aImage = aImage.TintImage(AppTheme.Singleton.ShinyColorTextPrimary);
				}
			}
			return aImage;
		}
		#endregion


		/////////////////////////////////////////////////////////////////////////////
		#region Fields
		/////////////////////////////////////////////////////////////////////////////
		private static NSImage g_aCaptionImage;
		private static NSImage g_aLoginCheckImage;
		private static NSImage g_aTouchIDImage;
		private static NSImage g_aTouchIDGreenImage;
		private static NSImage g_aBackDropImage;
		/// <summary>
		/// Records the theme the cached images were made for; only _CheckCacheValid updates it.
		/// </summary>
		private static bool g_sIsLightTheme = true;
		#endregion
	}
}
