/*
 * Looks up localized strings from up to three ResourceManagers, which the static constructor finds
 * once by scanning embedded resource names. The three are an app table in the entry assembly, plus
 * a platform table and a shared table in this assembly. TryGet asks them in that order and the
 * first non-null hit wins, so app text overrides platform text, which overrides shared text. Get
 * falls back to the key itself, and Format builds on Get. The other methods are standalone string
 * helpers for trimming, removing whitespace, stripping extensions and flattening exception
 * messages.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Resources;


namespace Galvira
{
	// -------------------------------------------------------------------------
	/// <summary>
	/// Text Resource Class. Handles text resources across platforms, and platform independent.
	/// </summary>
	internal static class Txt
	{
		#region Fields

		/// <summary>
		/// TryGet searches this table last. It is set from any resource ending in ".Text.resources"
		/// that did not match the platform test first.
		/// </summary>
		private static ResourceManager	g_aSharedTextResource;					// All texts
		private static ResourceManager	g_aAppTextResource;						// App Specific texts
		private static ResourceManager	g_aPlatformTextResource;				// App + Platform Specific texts

		private const string	APPRESOURCENAME		= @"AppText";				// embedded resource name
		private const string	RESOURCENAME		= "Text";					// embedded resource name
		private const string	RESOURCEEXTENSION	= ".resources";				// resource name extension

		private const string	PLATFORM				= "Mac";				// platform name

		#endregion


		#region Construction

		static Txt()
		{
			// Find the App specific resource:
			Assembly		aEntryAssembly	= Assembly.GetEntryAssembly();

			// GetEntryAssembly can return null, for example when hosted from unmanaged code; then
			// no app table is used and TryGet skips it.
			if(aEntryAssembly != null)
			{
				string[]	vsResNames	= aEntryAssembly.GetManifestResourceNames();
				foreach(string sResName in vsResNames)
				{
					if(sResName.EndsWith("." + APPRESOURCENAME + RESOURCEEXTENSION))
					{
						// The loop breaks on the first match, so at most one app table is used.
						// ResourceManager needs the base name without ".resources", so
						// "X.AppText.resources" becomes "X.AppText".
						g_aAppTextResource = new ResourceManager(RemoveExtension(sResName, RESOURCEEXTENSION), aEntryAssembly);
						break;
					}
				}
			}

			// Find embedded resource in current project:
			Assembly		aOwnAssembly = typeof(Txt).GetTypeInfo().Assembly;
			string[]		vsResNames2  = aOwnAssembly.GetManifestResourceNames();
			foreach(string sResName in vsResNames2)
			{
				// The platform test must come first, because a name such as "X.Mac.Text.resources"
				// also ends with ".Text.resources" and would otherwise be taken as the shared
				// table. This loop has no break, so if several names match, the last one scanned
				// wins.
				if(sResName.EndsWith("." + PLATFORM + "." + RESOURCENAME + RESOURCEEXTENSION))
				{
					g_aPlatformTextResource = new ResourceManager(RemoveExtension(sResName, RESOURCEEXTENSION), aOwnAssembly);
				}
				else
				if(sResName.EndsWith("." + RESOURCENAME + RESOURCEEXTENSION))
				{
					g_aSharedTextResource = new ResourceManager(RemoveExtension(sResName, RESOURCEEXTENSION), aOwnAssembly);
				}
			}
		}

		#endregion


		#region Methods

		public static string	Get(string sResName)
		{
			return Get(sResName, null);
		}

		/// <summary>
		/// Returns null for a null or empty key, and the key itself when no table has it. For
		/// example, Get("Unknown_Key") returns "Unknown_Key", so a missing entry still shows up as
		/// readable text.
		/// </summary>
		public static string	Get(string sResName, CultureInfo aLanguageInfo)
		{
			if(string.IsNullOrEmpty(sResName))
			{
				return null;
			}

			string		sText = TryGet(sResName, aLanguageInfo);
			if(sText == null) 
			{
				return sResName;
			}

			return sText;
		}

		public static string	TryGet(string sResName)
		{
			return TryGet(sResName, null);
		}

		/// <summary>
		/// A null culture lets each ResourceManager use the current UI culture. The same default is
		/// applied below before the culture-name check.
		/// </summary>
		public static string	TryGet(string sResName, CultureInfo aLanguageInfo)
		{
			if(string.IsNullOrEmpty(sResName))
			{
				return null;
			}

			// Try to get App specific text
			string		sText = null;
			if(g_aAppTextResource != null)
			{
				sText = g_aAppTextResource.GetString(sResName, aLanguageInfo);
			}

			// Try to get platform specific embedded texts
			if(sText == null)
			{
				if(g_aPlatformTextResource != null)
				{
					sText = g_aPlatformTextResource.GetString(sResName, aLanguageInfo);
				}
			}

			// If not found, try other embedded texts
			if(sText == null)
			{
				sText = g_aSharedTextResource.GetString(sResName, aLanguageInfo);
			}

			// Found, replace any special characters:
			if(sText != null)
			{
				if(aLanguageInfo == null)
				{
					aLanguageInfo = CultureInfo.CurrentUICulture;
				}

				// Only the exact name "de-CH" matches; neutral "de" and other German regions keep
				// the text unchanged.
				if(aLanguageInfo.Name == "de-CH")
				{
					// Swiss german doesn't have "ß", so replace with "ss"
					sText = sText.Replace("ß", "ss");
					sText = sText.Replace("ẞ", "SS");
				}
			}

			// Return text:
			return sText;
		}

		public static string	Format(string sResName, params object[] vaParams)
		{
			return string.Format(Get(sResName), vaParams);
		}

		public static string Trim(string s)
		{
			if(s != null)
			{
				s = s.Trim();
			}

			return s;
		}

		/// <summary>
		/// Trims again after cutting so the result never ends in whitespace. For example, "  ab cd
		/// " with 3 trims to "ab cd", cuts to "ab " and returns "ab".
		/// </summary>
		public static string Trim(string s, int nMaxLen)
		{
			if(s != null)
			{
				s = s.Trim();

				if(nMaxLen < s.Length)
				{
					s = s.Substring(0, nMaxLen).Trim();
				}
			}

			return s;
		}

		/// <summary>
		/// Works like Trim, except that an empty or all-whitespace string becomes null.
		/// </summary>
		public static string NullTrim(string s)
		{
			if(s != null)
			{
				s = s.Trim();

				if(s.Length == 0)
				{
					s = null;
				}
			}

			return s;
		}

		/// <summary>
		/// The empty check runs after the cut, so nMaxLen 0 turns any non-null input into null.
		/// </summary>
		public static string NullTrim(string s, int nMaxLen)
		{
			if(s != null)
			{
				s = s.Trim();

				if(nMaxLen < s.Length)
				{
					s = s.Substring(0, nMaxLen).Trim();
				}

				if(s.Length == 0)
				{
					s = null;
				}
			}

			return s;
		}

		/// <summary>
		/// Drops every whitespace character, including interior ones, so "a b\tc" becomes "abc".
		/// </summary>
		public static string Squeeze(string s)
		{
			if(s == null)
			{
				return null;
			}

			var		aSB = new StringBuilder(s.Length);
			int		nLen = s.Length;
			for(int i = 0; i < nLen; i++)
			{
				var		c = s[i];
				if(!char.IsWhiteSpace(c))
				{
					aSB.Append(c);
				}
			}

			s = aSB.ToString();
			return s;
		}

		public static string	RemoveExtension(string s, string sExtension)
		{
			if(s != null && s.EndsWith(sExtension))
			{
				s = s.Substring(0, s.Length - sExtension.Length);
			}

			return s;
		}
		/// <summary>
		/// Get Exception Text
		/// </summary>
		/// <param name="x">Exception, AggregateException or null.</param>
		/// <param name="sSeparator">String to insert between lines on multiple exceptions, or NULL to use a LF.</param>
		public static string GetExceptionText(Exception x, string sSeparator = null)
		{
			string			sDisplayText = null;

			// The separator is added only once some text has been collected, so the result never
			// starts with one.
			void __AppendText(string s)
			{
				if(!string.IsNullOrEmpty(sDisplayText))
				{
					sDisplayText += (sSeparator ?? System.Environment.NewLine);
				}

				sDisplayText += s;
			}

			void __AppendException(Exception xx)
			{
				// Flatten unwraps nested AggregateExceptions so each leaf is listed in order. A
				// plain exception adds its message and then walks its InnerException chain, so "A"
				// with inner "B" gives "A", a newline, then "B".
				if(xx is AggregateException)
				{
					foreach(var ix in ((AggregateException)xx).Flatten().InnerExceptions)
					{
						__AppendException(ix);
					}
				}
				else
				{
					__AppendText(xx.Message);

					if(xx.InnerException != null)
					{
						__AppendException(xx.InnerException);
					}
				}
			}

			if(x != null)
			{
				__AppendException(x);
			}

			// Returns null when x is null.
			return sDisplayText;
		}

		#endregion
	}// class Txt
}// namespace
