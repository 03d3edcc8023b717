using System;
using System.Globalization;

namespace Galvira.FinModel
{
	/// <summary>Reading and writing amounts as the user sees them.</summary>
	public static class ModelAmount
	{
		/// <summary>Reads an amount typed by the user ("1.234,56", "1234.56", "-12", with or without a currency code); decimal.MinValue when it is not an amount.</summary>
		/// <param name="sText">The text</param>
		public static decimal ParseAmount(string sText)
		{
			if (String.IsNullOrWhiteSpace(sText))
			{
				return decimal.MinValue;
			}
			string s = sText.Trim().Replace(" ", String.Empty).Replace("\u00A0", String.Empty).Replace("€", String.Empty);
			if (s.Length > 3 && Char.IsLetter(s[s.Length - 1]) && Char.IsLetter(s[s.Length - 2]) && Char.IsLetter(s[s.Length - 3]))
			{
				s = s.Substring(0, s.Length - 3);
			}
			int nComma = s.LastIndexOf(',');
			int nDot = s.LastIndexOf('.');
			if (nComma >= 0 && nDot >= 0)
			{
				// the last separator is the decimal one
				s = (nComma > nDot) ? s.Replace(".", String.Empty).Replace(',', '.') : s.Replace(",", String.Empty);
			}
			else if (nComma >= 0)
			{
				s = (s.Length - nComma - 1 == 3 && s.IndexOf(',') != nComma) ? s.Replace(",", String.Empty) : s.Replace(',', '.');
			}
			decimal dValue;
			if (decimal.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dValue))
			{
				return dValue;
			}
			return decimal.MinValue;
		}


		/// <summary>An amount with group separators and the given number of decimals (current culture).</summary>
		/// <param name="dAmount">The amount</param>
		/// <param name="nDecimals">Decimals</param>
		public static string FormatAmount(decimal dAmount, int nDecimals)
		{
			return dAmount.ToString("N" + Math.Max(0, nDecimals).ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
		}


		/// <summary>A balance with its currency code, e.g. "1,234.56 EUR".</summary>
		/// <param name="dAmount">The balance</param>
		/// <param name="sCurrency">ISO currency code (may be empty)</param>
		public static string FormatBalance(decimal dAmount, string sCurrency)
		{
			string sText = FormatAmount(dAmount, 2);
			return String.IsNullOrEmpty(sCurrency) ? sText : sText + " " + sCurrency;
		}
	}
}
