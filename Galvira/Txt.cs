using System;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Reflection;


namespace Galvira
{
    /// <summary>Resource text management</summary>
    internal static class Txt
    {
        private static ResourceManager g_aSharedTextResource;
        private static ResourceManager g_aAppTextResource;
        private static ResourceManager g_aPlatformTextResource;

        private const string APPRESOURCENAME = "AppText";
        private const string RESOURCENAME = "Text";
        private const string RESOURCEEXTENSION = ".resources";
        private const string PLATFORM = "Mac";


        /// <summary>This class constructor</summary>
        static Txt()
        {
            // Can be null when there is no managed entry assembly; then only this assembly's texts
            // are used.
            Assembly aEntryAsmb = Assembly.GetEntryAssembly();

            if (aEntryAsmb != null)
            {
                foreach (string sResource in aEntryAsmb.GetManifestResourceNames())
                {
                    if (sResource.EndsWith("." + APPRESOURCENAME + RESOURCEEXTENSION))
                    {
                        // Only the first "*.AppText.resources" counts. The base name without
                        // ".resources" is what ResourceManager expects, e.g. "X.AppText.resources"
                        // gives "X.AppText".
                        g_aAppTextResource = new ResourceManager(RemoveExtension(sResource, RESOURCEEXTENSION), aEntryAsmb);
                        break;
                    }
                }
            }

            // Get the resource from the assembly of this class
            Assembly aCurrAsmb = typeof(Txt).GetTypeInfo().Assembly;

            foreach (string sResource in aCurrAsmb.GetManifestResourceNames())
            {
                // Must be tested before the shared case: "X.Mac.Text.resources" also ends with
                // ".Text.resources" and would otherwise be taken as the shared table. Without a
                // break, the last match wins.
                if (sResource.EndsWith("." + PLATFORM + "." + RESOURCENAME + RESOURCEEXTENSION))
                {
                    g_aPlatformTextResource = new ResourceManager(RemoveExtension(sResource, RESOURCEEXTENSION), aCurrAsmb);
                }
                else if (sResource.EndsWith("." + RESOURCENAME + RESOURCEEXTENSION))
                {
                    g_aSharedTextResource = new ResourceManager(RemoveExtension(sResource, RESOURCEEXTENSION), aCurrAsmb);
                }
            }

        } // Txt()


        /// <summary>Get the localized text. Return the resource key if not found</summary>
        /// <param name="sResName">Resource key</param>
        public static string Get(string sResName)
        {
            return Get(sResName, null);
        }

        public static string Get(string sResName, CultureInfo aLanguageInfo)
        {
            // An empty key gives null, not the key.
            if (string.IsNullOrEmpty(sResName))
            {
                return null;
            }

            string sText = TryGet(sResName, aLanguageInfo);

            if (sText == null)
            {
                return sResName;
            }

            return sText;

        } // Get()


        /// <summary>Get the localized text. Return null if not found</summary>
        /// <param name="sResName">Resource key</param>
        public static string TryGet(string sResName)
        {
            return TryGet(sResName, null);
        }

        public static string TryGet(string sResName, CultureInfo aLanguageInfo)
        {
            if (string.IsNullOrEmpty(sResName))
            {
                return null;
            }
            // Lookup order is app, platform, then shared texts, so an app text overrides the same
            // key in the other two.
            string sText = g_aAppTextResource?.GetString(sResName, aLanguageInfo);

            if (sText == null)
            {
                sText = g_aPlatformTextResource?.GetString(sResName, aLanguageInfo);
            }

            if (sText == null)
            {
                sText = g_aSharedTextResource.GetString(sResName, aLanguageInfo);
            }

            if (sText != null)
            {
                if (aLanguageInfo == null)
                {
                    // Same culture ResourceManager uses for a null culture, so the check below
                    // matches the text returned.
                    aLanguageInfo = CultureInfo.CurrentUICulture;
                }

                // Swiss German writes no ß, e.g. "Straße" becomes "Strasse".
                if (aLanguageInfo.Name == "de-CH")
                {
                    sText = sText.Replace("ß", "ss");
                    sText = sText.Replace("ẞ", "SS");
                }
            }

            return sText;

        } // TryGet()


        /// <summary>Format a localized text</summary>
        /// <param name="sResName">Resource key</param>
        /// <param name="vaParams">Parameters for text that has placeholders like {0}</param>
        public static string Format(string sResName, params object[] vaParams)
        {
            // A missing key is used as the format string itself.
            return string.Format(Txt.Get(sResName), vaParams);

        } // Format()


        /// <summary>Trim a string</summary>
        /// <param name="s">String</param>
        /// <returns>Trimmed string or null</returns>
        public static string Trim(string s)
        {
            return s?.Trim();
        }


        /// <summary>Trim a string with a maximum length</summary>
        /// <param name="s">String</param>
        /// <param name="nMaxLen">Maximum length</param>
        /// <returns>Trimmed string or null</returns>
        public static string Trim(string s, int nMaxLen)
        {
            if (s != null)
            {
                s = s.Trim();

                if (nMaxLen < s.Length)
                {
                    // Trims again because the cut may end in spaces, e.g. "ab cd" with 3 gives "ab
                    // " and then "ab".
                    s = s.Substring(0, nMaxLen).Trim();
                }
            }

            return s;
        }


        /// <summary>Trim a string to null</summary>
        /// <param name="s">String</param>
        /// <returns>Trimmed string or null</returns>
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


        /// <summary>Trim a string with a maximum length to null</summary>
        /// <param name="s">String</param>
        /// <param name="nMaxLen">Maximum length</param>
        /// <returns>Trimmed string or null</returns>
        public static string NullTrim(string s, int nMaxLen)
        {
            if (s != null)
            {
                s = s.Trim();

                // With nMaxLen 0 any text becomes empty and thus null below.
                if (nMaxLen < s.Length)
                {
                    s = s.Substring(0, nMaxLen).Trim();
                }

                if (s.Length == 0)
                {
                    s = null;
                }
            }

            return s;
        }


        /// <summary>Squeeze a string by removing all white spaces</summary>
        /// <param name="s">String</param>
        /// <returns>Squeezed string or null</returns>
        public static string Squeeze(string s)
        {
            if (s == null)
            {
                return null;
            }

            StringBuilder aStr = new StringBuilder(s.Length);

            for (int i = 0; i < s.Length; i ++)
            {
                char ch = s[i];

                // Removes inner white space too, e.g. "a b\tc" gives "abc".
                if (!char.IsWhiteSpace(ch))
                {
                    aStr.Append(ch);
                }
            }

            return aStr.ToString();
        }


        /// <summary>Remove a file name extension</summary>
        /// <param name="s">File name</param>
        /// <param name="sExtension">Extension that should end with ".", eg. ".txt"</param>
        /// <returns>Modified string or null</returns>
        public static string RemoveExtension(string s, string sExtension)
        {
            // A string without that ending comes back unchanged.
            if (s != null && s.EndsWith(sExtension))
            {
                s = s.Substring(0, s.Length - sExtension.Length);
            }

            return s;
        }


        /// <summary>Get error and (inner) exception text</summary>
        /// <param name="x">Exception</param>
        /// <param name="sSeparator">Optional separator (default is line break)</param>
        /// <returns>Exception text or null</returns>
        public static string GetExceptionText(Exception x, string sSeparator = null)
        {
            string sDisplayText = null;

            void __AppendText(string s)
            {
                // The separator goes only between texts, never in front of the first.
                if (!string.IsNullOrEmpty(sDisplayText))
                {
                    sDisplayText += sSeparator ?? Environment.NewLine;
                }

                sDisplayText += s;

                return;
            }

            void __AppendException(Exception xx)
            {
                AggregateException aExAsync = xx as AggregateException;

                if (aExAsync != null)
                {
                    // Flatten unwraps nested aggregates, so each real failure adds its own
                    // message.
                    foreach (Exception x in aExAsync.Flatten().InnerExceptions)
                    {
                        __AppendException(x);
                    }
                }
                else
                {
                    __AppendText(xx.Message);

                    // Also show inner exception, eg. "Database returned an error code: 1"
                    if (xx.InnerException != null)
                    {
                        __AppendException(xx.InnerException);
                    }
                }

                return;
            }

            // A null exception gives null, not an empty string.
            if (x != null)
            {
                __AppendException(x);
            }

            return sDisplayText;
        }
    }
}
