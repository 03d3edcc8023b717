// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): NSDecimalNumber, the type of StoreKit's prices.
using System;
using System.Globalization;

namespace Foundation
{
	/// <summary>A decimal number (a price); as an NSNumber its DoubleValue is the nearest double.</summary>
	public class NSDecimalNumber : NSNumber
	{
		readonly decimal m_dValue;

		/// <summary>The number that the text spells ("4.99": a point before the fraction).</summary>
		public NSDecimalNumber(string v) : this(decimal.Parse(v, NumberStyles.Number, CultureInfo.InvariantCulture)) { }

		/// <summary>
		/// Text that isn't a number throws above, where Foundation gives NaN.
		/// </summary>
		NSDecimalNumber(decimal d) : base((double)d) { m_dValue = d; }

		public override string Description => m_dValue.ToString(CultureInfo.InvariantCulture);
	}
}
