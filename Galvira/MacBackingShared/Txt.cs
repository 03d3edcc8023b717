/*
 * Static text helpers for this assembly. They cover localized strings from a resource set loaded
 * once, message-box shortcuts built on those strings, whitespace trimming, lenient integer
 * parsing, and a split on several separators. Get and TryGet differ only in what a missing or
 * unusable name returns. Format, ShowError and ShowInfo all go through Get.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Galvira.Mac;

namespace Galvira.MacBackingShared;

internal sealed class Txt
{
   private static ResourceManager g_aTextResource;
   private static string g_sCaption;

   /// <summary>
   /// Runs once, before first use; the caption defaults to the executing assembly's name until a
   /// caller sets it.
   /// </summary>
   static Txt()
   {
      var assembly = Assembly.GetExecutingAssembly();
      g_aTextResource = new ResourceManager("Galvira.MacBankingShared.Text",
         assembly);
      g_sCaption = assembly.GetName().Name;
   }

   public static string Caption
   {
      get => g_sCaption;
      set => g_sCaption = value;
   }

   /// <summary>
   /// Both null and whitespace-only input come back as null, so callers test a single case.
   /// </summary>
   public static string Trim(string s)
   {
      if (s != null)
      {
         s = s.Trim();
         if (s.Length == 0)
            s = null;
      }
      return s;
   }

   /// <summary>
   /// Returns nDefault for null, empty, unparsable or out-of-range input, because every exception
   /// from int.Parse is swallowed.
   /// </summary>
   public static int TryParseInt32(string s, int nDefault)
   {
      if (s != null && s != "")
      {
         try
         {
            nDefault = int.Parse(s);
         }
         catch { }
      }
      return nDefault;
   }

   public static string Get(string sResName)
   {
      if (sResName == null || sResName == string.Empty)
         return null;
      // A missing name yields the name itself, so an untranslated key shows as its raw key; a
      // non-string resource throws on this cast.
      var s = (string)g_aTextResource.GetObject(sResName);
      return s ?? sResName;
   }

   public static string TryGet(string sResName)
   {
      if (sResName == null || sResName == string.Empty)
         return null;
      // Returns null both when the name is missing and when the resource is not a string.
      return g_aTextResource.GetObject(sResName) as string;
   }

   public static string Format(string sResName, params object[] vaParams)
      => string.Format(Get(sResName), vaParams);

   /// <summary>
   /// Format runs only when there are arguments, so resource text containing literal braces is
   /// shown unchanged without them.
   /// </summary>
   public static void ShowError(string sResName, params object[] vaParams)
      => MsgBox.ShowError(vaParams.Length > 0 ? Format(sResName, vaParams)
         : Get(sResName));

   public static void ShowInfo(string sResName, params object[] vaParams)
      => MsgBox.ShowInfo(vaParams.Length > 0 ? Format(sResName, vaParams)
         : Get(sResName));

   public static string[] Split(string sString, string[] vsSeparator)
      => Split(sString, vsSeparator, false);

   /// <summary>
   /// At each step the earliest occurrence of any non-empty separator wins, and a tie goes to the
   /// one listed first; "a,,b;c" with "," and ";" gives a, "", b, c, or a, b, c when removing
   /// empties.
   /// </summary>
   public static string[] Split(string sString, string[] vsSeparator,
      bool fRemoveEmptyEntries)
   {
      if (sString == null)
         throw new ArgumentNullException();
      var aList = new List<string>();
      int nOffset = 0;
      while (true)
      {
         string sSeparatorMatch = null;
         int nIndexMatch = -1;
         foreach (string sSeparator in vsSeparator)
         {
            if (sSeparator != null && sSeparator.Length > 0)
            {
               int nIndex = sString.IndexOf(sSeparator, nOffset);
               if (nIndex >= 0)
               {
                  if (nIndexMatch < 0 || nIndex < nIndexMatch)
                  {
                     sSeparatorMatch = sSeparator;
                     nIndexMatch = nIndex;
                  }
               }
            }
         }
         if (nIndexMatch >= 0)
         {
            int nReadCount = nIndexMatch - nOffset;
            string sSub = sString.Substring(nOffset, nReadCount);
            if (!fRemoveEmptyEntries || sSub.Length > 0)
               aList.Add(sSub);
            // Scanning resumes after the whole matched separator, so a trailing separator leaves
            // an empty final piece.
            nOffset = nIndexMatch + sSeparatorMatch.Length;
         }
         else break;
      } // loop
      {
         // The text after the last separator is added last; with no match the whole string is the
         // only element.
         string sSub = sString.Substring(nOffset);
         if (!fRemoveEmptyEntries || sSub.Length > 0)
            aList.Add(sSub);
         return aList.ToArray();
      }
   }
}
