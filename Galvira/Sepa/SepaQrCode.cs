using System;
using System.Globalization;

namespace Galvira.Sepa
{
	/// <summary>
	/// The EPC QR code of a SEPA credit transfer ("GiroCode", EPC069-12): service tag BCD, version, character set,
	/// SCT, BIC, name, IBAN, amount ("EUR12.34"), purpose code, creditor reference, remittance text, information.
	/// </summary>
	public class SepaQrCode
	{
		private SepaQrCode()
		{
		}


		/// <summary>The payee's BIC (empty when the code has none: version 002).</summary>
		public SepaBIC BeneficiaryBIC { get; private set; }

		/// <summary>The payee's name.</summary>
		public string BeneficiaryName { get; private set; }

		/// <summary>The payee's IBAN.</summary>
		public SepaIBAN BeneficiaryIBAN { get; private set; }

		/// <summary>The currency ("EUR").</summary>
		public string Currency { get; private set; }

		/// <summary>The amount (0 when the code leaves it open).</summary>
		public decimal Amount { get; private set; }

		/// <summary>The purpose code (4 letters, may be empty).</summary>
		public string Purpose { get; private set; }

		/// <summary>The structured creditor reference (RF…), may be empty.</summary>
		public string CreditorReferenceInformation { get; private set; }

		/// <summary>The remittance text, may be empty.</summary>
		public string RemittanceInformation { get; private set; }


		/// <summary>Reads a scanned code; null when it is not a SEPA credit transfer code.</summary>
		/// <param name="sCode">The code's text</param>
		public static SepaQrCode TryParse(string sCode)
		{
			if (String.IsNullOrEmpty(sCode))
			{
				return null;
			}
			string[] vLines = sCode.Replace("\r\n", "\n").Split('\n');
			if (vLines.Length < 7 || vLines[0].Trim() != "BCD" || vLines[3].Trim() != "SCT")
			{
				return null;
			}
			string sVersion = vLines[1].Trim();
			if (sVersion != "001" && sVersion != "002")
			{
				return null;
			}
			SepaQrCode aCode = new SepaQrCode();
			aCode.BeneficiaryBIC = new SepaBIC(vLines[4]);
			aCode.BeneficiaryName = vLines[5].Trim();
			aCode.BeneficiaryIBAN = new SepaIBAN(vLines[6]);
			if (aCode.BeneficiaryName.Length == 0 || aCode.BeneficiaryIBAN.IBAN.Length < 15 || (sVersion == "001" && aCode.BeneficiaryBIC.BIC.Length == 0))
			{
				return null;
			}
			aCode.Currency = "EUR";
			string sAmount = _Line(vLines, 7);
			if (sAmount.Length > 0)
			{
				if (sAmount.Length < 4 || !Decimal.TryParse(sAmount.Substring(3), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal dAmount))
				{
					return null;
				}
				aCode.Currency = sAmount.Substring(0, 3).ToUpperInvariant();
				aCode.Amount = dAmount;
			}
			aCode.Purpose = _Line(vLines, 8);
			aCode.CreditorReferenceInformation = _Line(vLines, 9);
			aCode.RemittanceInformation = _Line(vLines, 10);
			return aCode;
		}


		private static string _Line(string[] vLines, int nIndex)
		{
			return (nIndex < vLines.Length) ? vLines[nIndex].Trim() : String.Empty;
		}
	}
}
