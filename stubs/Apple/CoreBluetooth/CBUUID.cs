// Stand-in for Apple's CoreBluetooth framework (BankingZV runs on Linux): Bluetooth UUIDs, compared by value.
using System;
using Foundation;

namespace CoreBluetooth
{
	/// <summary>A Bluetooth UUID (16, 32 or 128 bits); two CBUUIDs with the same value are equal, also with <c>==</c>.</summary>
	public class CBUUID : NSObject, IEquatable<CBUUID>
	{
		const string BASE_SUFFIX = "-0000-1000-8000-00805F9B34FB";

		readonly string m_sFullUuid;	// always the 128-bit form, upper case

		CBUUID(string sFullUuid) { m_sFullUuid = sFullUuid; }

		/// <summary>Makes a CBUUID from "180D", "0000180D" or a 128-bit "XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX".</summary>
		public static CBUUID FromString(string theString)
		{
			if (theString == null) {
				throw new ArgumentNullException(nameof(theString));
			}
			string sUuid = theString.Trim().ToUpperInvariant();
			if (sUuid.Length == 4) {
				sUuid = "0000" + sUuid + BASE_SUFFIX;
			}
			else if (sUuid.Length == 8) {
				sUuid += BASE_SUFFIX;
			}
			if (!Guid.TryParseExact(sUuid, "D", out _)) {
				throw new ArgumentException("Invalid UUID string: " + theString, nameof(theString));
			}
			return new CBUUID(sUuid);
		}

		/// <summary>The UUID as Apple writes it: the short form for UUIDs on the Bluetooth base, else the 128-bit form.</summary>
		public string Uuid
		{
			get {
				if (!m_sFullUuid.EndsWith(BASE_SUFFIX, StringComparison.Ordinal)) {
					return m_sFullUuid;
				}
				string sShort = m_sFullUuid.Substring(0, 8);
				return sShort.StartsWith("0000", StringComparison.Ordinal) ? sShort.Substring(4) : sShort;
			}
		}

		/// <summary>The UUID as a string; fFullUuid gives the 128-bit form always.</summary>
		public string ToString(bool fFullUuid) => fFullUuid ? m_sFullUuid : Uuid;

		/// <summary>The UUID as Apple writes it.</summary>
		public override string Description => Uuid;

		/// <summary>True for a CBUUID with the same value.</summary>
		public override bool IsEqual(NSObject anObject) => anObject is CBUUID aOther && aOther.m_sFullUuid == m_sFullUuid;

		/// <summary>True for a CBUUID with the same value.</summary>
		public bool Equals(CBUUID aOther) => !ReferenceEquals(aOther, null) && aOther.m_sFullUuid == m_sFullUuid;

		/// <summary>True for a CBUUID with the same value.</summary>
		public override bool Equals(object obj) => obj is CBUUID aOther && Equals(aOther);

		/// <summary>The hash of the value.</summary>
		public override int GetHashCode() => m_sFullUuid.GetHashCode();

		/// <summary>True when both are null or both hold the same UUID.</summary>
		public static bool operator ==(CBUUID a, CBUUID b)
		{
			if (ReferenceEquals(a, b)) {
				return true;
			}
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return false;
			}
			return a.m_sFullUuid == b.m_sFullUuid;
		}

		/// <summary>False when both are null or both hold the same UUID.</summary>
		public static bool operator !=(CBUUID a, CBUUID b) => !(a == b);
	}
}
