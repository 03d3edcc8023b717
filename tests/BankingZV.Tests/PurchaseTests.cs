/*
 * Tests the in-app store path with the app set to sandboxed, and the licence panel without that
 * setting, both through console commands that are queued before the form opens. They also build
 * DER receipts in memory and feed them to the receipt parser. `_Receipt` wraps the SETs made by
 * `_Purchase` in a PKCS#7 envelope. `_WriteAttribute`, `_Integer` and `_String` make the attribute
 * values. The sandboxed setting and the store singleton are reset afterwards, so later tests see
 * the default app again.
 */
using System;
using System.Formats.Asn1;
using System.Globalization;
using System.Linq;
using AppKit;
using Galvira.AppBase;
using Galvira.AppBase.Apple;
using Galvira.Crypto;
using Galvira.Forms;
using Galvira.InAppPurchase;
using Galvira.StartForms;
using StoreKit;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// The App Store purchase (part 005) when the app is the sandboxed App Store build, the licence panel (part 006)
	/// when it is not, and the receipt parser on receipts that the tests build.
	/// </summary>
	public class PurchaseTests
	{
		const string MONTHLY = "com.galvira.bankingzv.banking.monthly";

		[Fact]
		public void Store_WhenSandboxed_ListsTheProductsAndAnswersABuyUnpaid()
		{
			// The console answers these lines in order as modal windows appear, so they must be
			// queued before `OpenStore` runs.
			var aOutput = TestHost.Start("show", "click 4.99 EUR per Month", "wait", "show", "click OK", "click Restore Purchases", "wait", "show", "click Done");
			SKPaymentQueue.StandInReset();
			// Cleared again in `finally`; `LicencePanel_WhenNotSandboxed_RefusesATypedKey` asserts
			// that `AppSandboxed` is false, so a leftover value would fail it.
			App.Singleton.Settings.SetValue(App.SETTING_APPSANDBOXED, "True");
			try
			{
				App.SetAppSingleton(new AppImpl(), null);	// the app starts as the App Store build
				Assert.True(InAppStore.HasStore);
				var aWindow = new NSWindow { Title = "Banking" };
				aWindow.MakeKeyAndOrderFront(null);
				bool fClosed = false;

				InAppStore.OpenStore(new FormHost(aWindow), (sender, e) => fClosed = true);

				// Splitting on "modal " leaves a segment per modal: [1] the Purchases window, [2]
				// the alert after the buy, [3] the window after restoring.
				string[] vsShown = aOutput.ToString().Split("modal ");
				Assert.Contains("window \"Purchases\"", vsShown[1]);
				Assert.Contains("\"BankingZV Banking, monthly\"", vsShown[1]);
				Assert.Contains("NSButton \"49.99 EUR per Year\"", vsShown[1]);
				Assert.Contains("takes no payments", vsShown[2]);	// the alert: unpaid
				Assert.DoesNotContain("[off]", vsShown[3]);			// nothing restored: both can still be bought
				Assert.True(fClosed);
			}
			finally
			{
				App.Singleton.Settings.SetValue(App.SETTING_APPSANDBOXED, null);
				// Dropped so that the next test that asks for `InAppStore.Singleton` gets a new
				// one instead of this sandboxed store.
				InAppStore.Singleton = null;
			}
		}

		[Fact]
		public void LicencePanel_WhenNotSandboxed_RefusesATypedKey()
		{
			var aOutput = TestHost.Start("menu BankingZV/License…", "type #11 Alice Owner", "type #14 ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", "show", "click Cancel");
			Assert.False(App.Singleton.AppSandboxed);
			var aWindow = new NSWindow { Title = "SuperWallet" };
			aWindow.MakeKeyAndOrderFront(null);
			var aMainMenu = new NSMenu("Main");
			aMainMenu.AddItem(new MacCommandStrip(MenuApp.Build(new CommandCollection(), new FormHost(aWindow))).MenuItem);
			NSApplication.SharedApplication.MainMenu = aMainMenu;

			// Runs the queued commands: the menu item opens the panel, the name and key go into
			// fields #11 and #14, and Cancel closes it.
			NSApplication.RunConsole();

			Assert.Contains("\"The license key is not valid. Please check for typing errors.\"", aOutput.ToString());
			Assert.False(App.Singleton.License.IsLicensed);
			Assert.Null(App.Singleton.License.LicenseKey);
		}

		[Fact]
		public void Receipt_BuiltByTheTest_GivesItsFieldsAndTheStatesByDate()
		{
			DateTime tNow = DateTime.UtcNow;
			// The four expiries of +30, +3, -3 and -30 days give one purchase for each
			// subscription state asserted below.
			byte[] vbReceipt = _Receipt(
				_Purchase(1000000001, tNow.AddDays(30)), _Purchase(1000000002, tNow.AddDays(3)),
				_Purchase(1000000003, tNow.AddDays(-3)), _Purchase(1000000004, tNow.AddDays(-30)));

			AppleReceipt aReceipt = AppleReceipt.Parse(vbReceipt, out string sError);

			Assert.Null(sError);
			// Sorted by id so the assertions do not depend on the order the parser returns.
			AppleReceiptPurchase[] vPurchases = aReceipt.Payload.InAppPurcases.OrderBy(a => a.WebOrderLineItemID).ToArray();
			Assert.Equal(new[] { 1000000001, 1000000002, 1000000003, 1000000004 }, vPurchases.Select(a => a.WebOrderLineItemID));
			// Every purchase carries the values written by `_Purchase`: product `MONTHLY`, the
			// integer 1 and the integer 2.
			Assert.All(vPurchases, a => Assert.Equal((MONTHLY, 1, 2), (a.ProductIdentifier, a.Quantity, a.SubscriptionIntroductoryPricePeriod)));
			Assert.Equal(new[] { InAppSubscriptionState.Valid, InAppSubscriptionState.ValidExpiringSoon, InAppSubscriptionState.ExpiredGracePeriod, InAppSubscriptionState.Expired },
				vPurchases.Select(a => new InAppPurchaseReceiptImpl(a).SubscriptionState));
			Assert.DoesNotContain("/r/n", aReceipt.ToString());
		}

		[Fact]
		public void DerReader_TruncatedData_IsAFormatError()
		{
			byte[] vbReceipt = _Receipt(_Purchase(1, DateTime.UtcNow));
			// Drops the last 7 bytes, so the outer lengths claim more data than remains.
			byte[] vbCut = vbReceipt[..^7];

			Assert.Throws<FormatException>(() => CryDataObject.Parse(vbCut));
			// Unlike `CryDataObject.Parse`, `AppleReceipt.Parse` does not throw here; it returns
			// null and puts the exception's type name in `sError`.
			Assert.Null(AppleReceipt.Parse(vbCut, out string sError));
			Assert.Contains("FormatException", sError);
		}

		// ---------------------------------------------------------------------
		// An App Store receipt as Apple lays it out: a PKCS#7 envelope whose data is a SET of attributes
		// SEQUENCE { INTEGER type, INTEGER version, OCTET STRING value }; type 17 holds one in-app purchase, itself such a SET.

		static byte[] _Receipt(params byte[][] vvbPurchases)
		{
			var aPayload = new AsnWriter(AsnEncodingRules.DER);
			using (aPayload.PushSetOf())
			{
				// The first attribute holds the bundle id as a DER UTF8String; each purchase
				// follows as its own type-17 attribute.
				_WriteAttribute(aPayload, 2, _String(UniversalTagNumber.UTF8String, "com.galvira.bankingzv"));
				foreach (byte[] vbPurchase in vvbPurchases)
				{
					_WriteAttribute(aPayload, 17, vbPurchase);
				}
			}

			var aEnvelope = new AsnWriter(AsnEncodingRules.DER);
			var aExplicit0 = new Asn1Tag(TagClass.ContextSpecific, 0, true);
			using (aEnvelope.PushSequence())
			{
				aEnvelope.WriteObjectIdentifier("1.2.840.113549.1.7.2");	// signedData
				using (aEnvelope.PushSequence(aExplicit0))
				using (aEnvelope.PushSequence())
				{
					aEnvelope.WriteInteger(1);
					// An empty SET where PKCS#7 signed data keeps its digest algorithms; the
					// content info follows it.
					using (aEnvelope.PushSetOf()) { }
					using (aEnvelope.PushSequence())
					{
						aEnvelope.WriteObjectIdentifier("1.2.840.113549.1.7.1");	// data
						using (aEnvelope.PushSequence(aExplicit0))
						{
							// The payload's DER bytes become the content as an OCTET STRING inside
							// the explicit [0] tag.
							aEnvelope.WriteOctetString(aPayload.Encode());
						}
					}
				}
			}
			return aEnvelope.Encode();
		}

		static byte[] _Purchase(int nWebOrderLineItemId, DateTime tExpiryUtc)
		{
			var aWriter = new AsnWriter(AsnEncodingRules.DER);
			using (aWriter.PushSetOf())
			{
				_WriteAttribute(aWriter, 1701, _Integer(1));
				_WriteAttribute(aWriter, 1702, _String(UniversalTagNumber.UTF8String, MONTHLY));
				// Formatted with the invariant culture so the digits and separators stay the same
				// under any test culture.
				_WriteAttribute(aWriter, 1708, _String(UniversalTagNumber.IA5String, tExpiryUtc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)));
				_WriteAttribute(aWriter, 1711, _Integer(nWebOrderLineItemId));
				_WriteAttribute(aWriter, 1719, _Integer(2));
			}
			return aWriter.Encode();
		}

		static void _WriteAttribute(AsnWriter aWriter, int nType, byte[] vbValue)
		{
			using (aWriter.PushSequence())
			{
				aWriter.WriteInteger(nType);
				// The attribute version is 1 for every attribute.
				aWriter.WriteInteger(1);
				aWriter.WriteOctetString(vbValue);
			}
		}

		/// <summary>
		/// Returns the full DER encoding (tag, length, content), because the attribute's OCTET
		/// STRING holds an encoded value rather than raw content.
		/// </summary>
		static byte[] _Integer(int nValue)
		{
			var aWriter = new AsnWriter(AsnEncodingRules.DER);
			aWriter.WriteInteger(nValue);
			return aWriter.Encode();
		}

		static byte[] _String(UniversalTagNumber nType, string sValue)
		{
			var aWriter = new AsnWriter(AsnEncodingRules.DER);
			aWriter.WriteCharacterString(nType, sValue);
			return aWriter.Encode();
		}
	}
}
