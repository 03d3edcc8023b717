using Galvira.Swift;

namespace Galvira.FinModel
{
	/// <summary>A payment's data grabbed from outside (a scanned QR code, a photo): the start of a new payee or payment.</summary>
	public class PaymtGrab
	{
		/// <summary>An empty grab.</summary>
		/// <param name="nSource">Where it comes from</param>
		public PaymtGrab(PaymtGrabSource nSource)
		{
			Source = nSource;
		}

		/// <summary>Where it comes from.</summary>
		public PaymtGrabSource Source { get; }

		/// <summary>The payee's name.</summary>
		public string Name { get; set; }

		/// <summary>The payee's IBAN.</summary>
		public string IBAN { get; set; }

		/// <summary>The payee's BIC.</summary>
		public string BIC { get; set; }

		/// <summary>The currency.</summary>
		public string CurrencyCode { get; set; }

		/// <summary>The amount (0: open).</summary>
		public decimal Amount { get; set; }

		/// <summary>The end-to-end reference.</summary>
		public string EndToEndId { get; set; }

		/// <summary>The purpose.</summary>
		public SwiftTextLines PaymtPurpose { get; set; }
	}
}
