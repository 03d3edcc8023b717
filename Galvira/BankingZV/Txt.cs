/*
 * Looks up localized strings by key in a resource set embedded in the executing assembly, and
 * offers small string helpers. The static constructor loads the resource manager and the default
 * caption once. Get, Format and the Show methods all resolve through it, with Get falling back to
 * the key itself and TryGet to null. Trim, TryParseInt32 and Split do not use the resources.
 */
using System;
using System.Web;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using Galvira.Mac;

namespace Galvira.BankingZV
{
    #region Txt

    internal sealed class Txt
    {
        /// <summary>
        /// Shared by all lookups; created once in the static constructor.
        /// </summary>
        private static ResourceManager g_aTextResource;
        /// <summary>
        /// Starts as the executing assembly's simple name and may be replaced through Caption.
        /// </summary>
        private static string g_sCaption;

        static Txt()
        {
            Assembly vaAssembly = Assembly.GetExecutingAssembly();
            g_aTextResource  = new ResourceManager("Galvira.Text", vaAssembly);
            g_sCaption = vaAssembly.GetName().Name;
        }

        public static string Caption
        {
            get {
                return g_sCaption;
            }
            set {
                g_sCaption = value;
            }
        }

        /// <summary>
        /// Returns null for null, empty or whitespace-only input, otherwise the trimmed text.
        /// </summary>
        public static string Trim (string s) {
            if (s != null) {
                s = s.Trim ();
                if (s.Length == 0) {
                    s = null;
                }
            }
            return s;
        }

        /// <summary>
        /// Parses with Int32.Parse under the current culture. Null, empty, malformed or
        /// out-of-range text returns nDefault: "12" gives 12, while "x" gives the default.
        /// </summary>
        public static int TryParseInt32(string s, int nDefault) {
            if (s != null && s != "") {
                try {
                    nDefault = Int32.Parse(s);
                }
                catch {
                }
            }
            return nDefault;
        }

        /// <summary>
        /// A missing resource returns the key unchanged, so an untranslated entry shows its key
        /// rather than null; null or empty keys return null.
        /// </summary>
        public static string Get (string sResName) {
            if ((sResName == null) || (sResName == string.Empty))
                return null;
            string sText = (string)g_aTextResource.GetObject(sResName);
            if (sText == null)
                return sResName;
            return sText;
        }

        public static string TryGet (string sResName) {
            if ((sResName == null) || (sResName == string.Empty))
                return null;
            return g_aTextResource.GetObject(sResName) as string;
        }

        /// <summary>
        /// Uses Get, so a missing key becomes the format string itself; mismatched braces throw
        /// FormatException.
        /// </summary>
        public static string Format (string sResName, params object [] vaParams) {
            return string.Format (Get (sResName), vaParams);
        }

        public static void ShowError(string sResName, params object[] vaParams)
        {
            // Formatting happens only when arguments are passed, so braces in a text shown without
            // arguments stay as they are.
            string sText = vaParams.Length == 0 ? Get(sResName) : Format(sResName, vaParams);
            MsgBox.ShowError(sText);
        }

        public static void ShowInfo(string sResName, params object[] vaParams)
        {
            string sText = vaParams.Length == 0 ? Get(sResName) : Format(sResName, vaParams);
            MsgBox.ShowInfo(sText);
        }

        public static string[] Split(string sString, string[] vsSeparator)
        {
            return Split(sString, vsSeparator, false);
        }


        /// <summary>
        /// At each step the earliest occurrence among the non-empty separators wins. On a tie the
        /// separator listed first is kept, since only a strictly smaller index replaces it.
        /// Example: "a,b;c" with {";", ","} gives a, b, c. "a;;b" with {";"} gives a, empty, b, or
        /// just a, b when empty entries are removed.
        /// </summary>
        public static string[] Split(string sString, string[] vsSeparator, bool fRemoveEmptyEntries)
        {
            if (sString == null)
                throw new ArgumentNullException();

            List<string> aList = new List<string>();

            int nStart = 0;
            while (true)
            {
                string sSeparatorFound = null;
                int nIndexFound = -1;
                foreach (string sSeparator in vsSeparator)
                {
                    if (sSeparator != null && sSeparator.Length > 0)
                    {
                        int nIndex = sString.IndexOf(sSeparator, nStart);
                        if (nIndex >= 0)
                        {
                            if (nIndexFound < 0 || nIndex < nIndexFound)
                            {
                                sSeparatorFound = sSeparator;
                                nIndexFound = nIndex;
                            }
                        }
                    }
                }

                if (nIndexFound < 0)
                {
                    break;
                }

                int nCount = nIndexFound - nStart;
                {
                    string sSubString = sString.Substring(nStart, nCount);

                    if (!fRemoveEmptyEntries || sSubString.Length > 0)
                    {
                        aList.Add(sSubString);
                    }

                    // Skipping the matched separator's own length resumes the search right after
                    // it.
                    nStart = nIndexFound + sSeparatorFound.Length;
                }
            }

            // The text after the last separator, or the whole string if none matched, is the final
            // piece unless it is empty and empty entries are dropped.
            string sFinalString = sString.Substring( nStart );
            if (!fRemoveEmptyEntries || sFinalString.Length > 0)
            {
                aList.Add(sFinalString);
            }

            return (aList).ToArray();
        }
    }

    #endregion
}
