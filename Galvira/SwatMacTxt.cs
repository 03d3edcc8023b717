using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Galvira
{
	/// <summary>
	/// Localized text lookup and string helpers.
	/// </summary>
	internal static class Txt
	{
		///////////////////////////////////////////////////////////////////////////
		#region Constructors & Destructors
		///////////////////////////////////////////////////////////////////////////

		static Txt()
		{
			Assembly aEntry = Assembly.GetEntryAssembly();
			if (aEntry == null)
			{
				// Don't barf when not running in the context of an app, such as when running inside an xml documenter
			}
			else
			{
				#region Find app text resource
				foreach (string sResourceName in aEntry.GetManifestResourceNames())
				{
					// The first resource whose name ends in ".AppText.resources" wins; the break
					// stops the search at it.
					if (sResourceName.EndsWith("." + APPRESOURCENAME + RESOURCEEXTENSION))
					{
						//We've found a ...Text.AppText.resources file in the assembly
						g_aAppTextResource = new ResourceManager(RemoveExtension(sResourceName, RESOURCEEXTENSION), aEntry);
						break;
					}
				}
				#endregion
			}

			#region Find token resource that reference txt in shared code
			Assembly aShared = typeof(Txt).GetTypeInfo().Assembly;
			foreach (string sResourceName in aShared.GetManifestResourceNames())
			{
				// There is no break here, so if several names end in ".Text.resources", the last
				// one listed is kept.
				if (sResourceName.EndsWith("." + RESOURCENAME + RESOURCEEXTENSION))
				{
					//We found the ...Text.Text.resources file in the assembly
					g_aSharedTextResource = new ResourceManager(RemoveExtension(sResourceName, RESOURCEEXTENSION), aShared);
				}
			}
			#endregion
		}
		#endregion


		///////////////////////////////////////////////////////////////////////////
		#region Methods
		/// <summary>
		/// Returns the localized string from the Resx for this resource name.
		///
		/// This implementation first looks in AppText.resource for the key, then in platform specific resources, then in Text.resource. 
		/// If not found anywhere, returns the passed-in key name.
		///
		/// </summary>
		/// <param name="sResName">resource name</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Get(string sResName)
		{
			return Get(sResName, null);
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the localized string from the Resx for this resource name.
		/// This implementation first looks in AppText.resource for the key, then in platform specific resources, then in Text.resource.
		///
		/// </summary>
		/// <param name="sResName">resource name</param>
		/// <paramref name="aLanguageInfo"/>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Get(string sResName, CultureInfo aLanguageInfo)
		{
			// A null or empty key yields null, not the key itself.
			if (string.IsNullOrEmpty(sResName))
			{
				return null;
			}

			// See if we can find a text by the passed-in resource name..
			string sResourceText = TryGet(sResName, aLanguageInfo);
			// A missing key is returned as is, so untranslated text shows its key in the UI.
			if (sResourceText == null)
			{
				// Output the passed-in key name
				return sResName;
			}
			return sResourceText;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the localized string from the Resx for this resource name.
		/// If not found anywhere, returns null.
		///
		/// This implementation first looks in AppText.resource for the key, then in platform specific resources, then in Text.resource. 
		///
		/// </summary>
		/// <param name="sResName">resource name</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string TryGet(string sResName)
		{
			return TryGet(sResName, null);
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the localized string from the Resx for this resource name.
		/// If not found anywhere, returns null.
		///
		/// This implementation first looks in AppText.resource for the key, then in platform specific resources, then in Text.resource. 
		///
		/// </summary>
		/// <param name="sResName">resource name</param>
		/// <paramref name="aLanguageInfo"/>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string TryGet(string sResName, CultureInfo aLanguageInfo)
		{
			if (string.IsNullOrEmpty(sResName))
			{
				return null;
			}

			string sResourceText = null;

			// Look in the app AppText.resx first..
			if (g_aAppTextResource != null)
			{
				// A null culture makes ResourceManager use CurrentUICulture.
				sResourceText = g_aAppTextResource.GetString(sResName, aLanguageInfo);
			}

			// try the platform text...
			if (sResourceText == null)
			{
				if (g_aPlatformTextResource != null)
				{
					sResourceText = g_aPlatformTextResource.GetString(sResName, aLanguageInfo);
				}
			}

			// If not found in app, then look at the shared Text
			if (sResourceText == null)
			{
				// This needs the shared Text resource to have been found by the static
				// constructor. Unlike the other two sources, it is not checked for null.
				sResourceText = g_aSharedTextResource.GetString(sResName, aLanguageInfo);
			}

			// If found, apply culture specific adjustments
			if (sResourceText != null)
			{
				// The culture is resolved only for the Swiss check below. The lookups above
				// already got the null.
				if (aLanguageInfo == null)
				{
					aLanguageInfo = CultureInfo.CurrentUICulture;
				}

				// Special case for Switzerland:.. replace "ß" with "ss"
				if (aLanguageInfo.Name == "de-CH")
				{
					sResourceText = sResourceText.Replace("ß", "ss");
					// The capital sharp s becomes two capitals, so all-caps text stays all caps.
					sResourceText = sResourceText.Replace("ẞ", "SS");
				}

				// Output the localized string
				return sResourceText;
			}

			return null;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the format variant of the localized text:.. for example: "This Adapter Name is Already In Use: {0}"
		///
		/// If not found anywhere, returns the passed-in key name
		/// </summary>
		/// <param name="sResName">resource name</param>
		/// <param name="vaParams">args to substitute in format</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Format(string sResName, params object[] vaParams)
		{
			// A missing key becomes the format string itself, so braces in the key are parsed as
			// placeholders. A null or empty key gives a null format, and String.Format throws.
			return String.Format(Txt.Get(sResName), vaParams);
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Trims the string, returning null if null.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Trim(string s)
		{
			return s?.Trim();
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Trims the string, returning null if null, and max length if supplied.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="nMaxLen">Maximum length of the n.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Trim(string s, int nMaxLen)
		{
			if (s != null)
			{
				s = s.Trim();
				// nMaxLen must not be negative, because Substring would then throw.
				if (nMaxLen < s.Length)
				{
					// Trim again after cutting so the cut does not leave trailing blanks. Example:
					// "ab cd" with max 3 becomes "ab " and then "ab".
					s = s.Substring(0, nMaxLen).Trim();
				}
			}
			return s;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the supplied string, trimmed, or null if null string was supplied, or if trimmmed string is empty.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string NullTrim(string s)
		{
			if (s != null)
			{
				s = s.Trim();
				if (s.Length == 0)
				{
					s = null;
				}
			}
			return s;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Nulls if emptys the trim.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="nMaxLen">Maximum length of the n.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string NullTrim(string s, int nMaxLen)
		{
			if (s != null)
			{
				s = s.Trim();
				if (nMaxLen < s.Length)
				{
					s = s.Substring(0, nMaxLen).Trim();
				}
				// The empty check comes after the cut, so nMaxLen 0 or a cut ending in blanks also
				// gives null.
				if (s.Length == 0)
				{
					s = null;
				}
			}
			return s;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Removes the whitespace characters in the input string.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string Squeeze(string s)
		{
			if (s == null)
			{
				return null;
			}
			StringBuilder xSqueezed = new StringBuilder(s.Length);
			for(int i=0; i<s.Length; i++)
			{
				Char c = s[i];
				// This removes all Unicode whitespace anywhere in the string, not just at the
				// ends. Example: "a b\tc" becomes "abc".
				if (Char.IsWhiteSpace(c) == false)
				{
					xSqueezed.Append(c);
				}
			}
			return xSqueezed.ToString();
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Removes the trailing extension, if present.
		/// </summary>
		/// <param name="s">The s.</param>
		/// <param name="sExtension">The s extension.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string RemoveExtension(string s, string sExtension)
		{
			if (s != null)
			{
				// Only one trailing occurrence is removed. Example: "X.Text.resources" becomes
				// "X.Text", the base name ResourceManager expects.
				if (s.EndsWith(sExtension))
				{
					//cut out the extension that we found
					s = s.Substring(0, s.Length - sExtension.Length);
				}
			}
			return s;
		}
		///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the exception messages. The inner messages are recursively processed.
		/// </summary>
		/// <param name="x">The exception.</param>
		/// <param name="sSeparator">If provided, the separator of exception strings, otherwise line feed.</param>
		/// <returns></returns>
		///////////////////////////////////////////////////////////////////////////
		public static string GetExceptionText(Exception x, string sSeparator = null)
		{
			string sDisplayText = null;

			///////////////////////////////////////////////////////////////////////////
			void __AppendText(string s)
			{
				// A separator goes only after non-empty text, so an empty first message adds none.
				if (!string.IsNullOrEmpty(sDisplayText))
				{
					sDisplayText = sDisplayText + (sSeparator ?? Environment.NewLine);
				}
				sDisplayText = sDisplayText + s;
			}
			///////////////////////////////////////////////////////////////////////////
			void __AppendException(Exception xx)
			{
				AggregateException xAgg = xx as AggregateException;
				if (xAgg != null)
				{
					// Flatten unwraps nested aggregates. The aggregate's own message is left out
					// and only the leaf messages are listed, each followed by its own inner chain.
					foreach (Exception xInnerException in xAgg.Flatten().InnerExceptions)
					{
						__AppendException(xInnerException);
					}
				}
				else
				{
					__AppendText(xx.Message);
					// Messages go outermost first. Example: outer "A" with inner "B" gives "A",
					// newline, "B".
					if (xx.InnerException != null)
					{
						__AppendException(xx.InnerException);
					}
				}
			}
			///////////////////////////////////////////////////////////////////////////

			// Add top exception
			if(x != null)
			{
				__AppendException(x);
			}

			// This is null when x is null.
			return sDisplayText;
		}
		#endregion


		///////////////////////////////////////////////////////////////////////////
		#region Constants
		private const string APPRESOURCENAME = "AppText";
		private const string RESOURCENAME = "Text";
		private const string RESOURCEEXTENSION = ".resources";
		private const string PLATFORM = null;
		#endregion


		///////////////////////////////////////////////////////////////////////////
		#region Fields
		private static ResourceManager g_aSharedTextResource;		// For shared Txt.get calls. There is only one Text.resources in a shared Text project
		/// <summary>
		/// It stays null when there is no entry assembly or no match, and lookups then skip it.
		/// </summary>
		private static ResourceManager g_aAppTextResource;			// For app specific Txt.get calls. There is an AppText.resources file in the app project that has the same format as the Text
		private static ResourceManager g_aPlatformTextResource;		// For platform-specific Txt.get calls
		#endregion
	}
}
