// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Collections.Generic;
using System.Text;

namespace Galvira.StandIn.Bank
{
	/// <summary>IBAN checks: the format, the length of the countries the bank knows, and the mod 97 checksum (ISO 13616).</summary>
	public static class BankIban
	{
		private static readonly Dictionary<string, int> s_vLengths = new Dictionary<string, int> {
			{ "AT", 20 }, { "BE", 16 }, { "CH", 21 }, { "DE", 22 }, { "DK", 18 }, { "ES", 24 }, { "FI", 18 }, { "FR", 27 },
			{ "GB", 22 }, { "IE", 22 }, { "IT", 27 }, { "LI", 21 }, { "LU", 20 }, { "NL", 18 }, { "NO", 15 }, { "PL", 28 },
			{ "PT", 25 }, { "SE", 24 },
		};


		/// <summary>The IBAN without spaces, in capitals (null stays null).</summary>
		public static string Normalize(string sIBAN)
		{
			if (sIBAN == null) return null;
			return sIBAN.Replace(" ", string.Empty).Trim().ToUpperInvariant();
		}


		/// <summary>Whether the IBAN is well formed and its checksum holds.</summary>
		public static bool IsValid(string sIBAN)
		{
			string sText = Normalize(sIBAN);
			if (string.IsNullOrEmpty(sText) || sText.Length < 15 || sText.Length > 34) return false;
			if (!char.IsAsciiLetterUpper(sText[0]) || !char.IsAsciiLetterUpper(sText[1])) return false;
			if (!char.IsAsciiDigit(sText[2]) || !char.IsAsciiDigit(sText[3])) return false;
			if (s_vLengths.TryGetValue(sText.Substring(0, 2), out int nLength) && sText.Length != nLength) return false;
			// move the first four characters to the end, letters become 10..35, the number mod 97 must be 1
			string sMoved = sText.Substring(4) + sText.Substring(0, 4);
			int nRest = 0;
			foreach (char c in sMoved) {
				int nValue;
				if (char.IsAsciiDigit(c)) nValue = c - '0';
				else if (char.IsAsciiLetterUpper(c)) nValue = c - 'A' + 10;
				else return false;
				nRest = nValue < 10 ? (nRest * 10 + nValue) % 97 : (nRest * 100 + nValue) % 97;
			}
			return nRest == 1;
		}


		/// <summary>The IBAN in groups of four, for the traces.</summary>
		public static string Format(string sIBAN)
		{
			string sText = Normalize(sIBAN);
			if (string.IsNullOrEmpty(sText)) return sText;
			StringBuilder aText = new StringBuilder();
			for (int i = 0; i < sText.Length; i += 4) {
				if (i > 0) aText.Append(' ');
				aText.Append(sText, i, Math.Min(4, sText.Length - i));
			}
			return aText.ToString();
		}
	}
}
