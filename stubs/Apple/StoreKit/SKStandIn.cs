// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): the App Store stand-in's product list, receipt file and delegate calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using Foundation;

namespace StoreKit
{
	/// <summary>What the App Store stand-in knows: its products (a file beside the program) and the receipt a test set.</summary>
	internal static class SKStandIn
	{
		const string ERRORDOMAIN = "SKErrorDomain";
		static readonly object s_aLock = new object();
		static string s_sReceiptFolder;

		/// <summary>The product list: StoreKit/products.json in the program's folder.</summary>
		public static string ProductsPath => Path.Combine(NSBundle.MainBundle.BundlePath, "StoreKit", "products.json");

		/// <summary>The receipt file (there is none unless a test wrote one): "receipt" in a folder of this process under the temporary folder.</summary>
		public static string ReceiptPath
		{
			get
			{
				lock (s_aLock)
				{
					s_sReceiptFolder ??= Path.Combine(Path.GetTempPath(), "BankingZV-AppStoreReceipt-" + Environment.ProcessId.ToString(CultureInfo.InvariantCulture));
					return Path.Combine(s_sReceiptFolder, "receipt");
				}
			}
		}

		/// <summary>Writes (or with null removes) the receipt file.</summary>
		public static void SetReceipt(byte[] vbReceipt)
		{
			string sPath = ReceiptPath;
			lock (s_aLock)
			{
				if (vbReceipt == null) {
					if (File.Exists(sPath)) {
						File.Delete(sPath);
					}
					return;
				}
				bool fNew = !Directory.Exists(s_sReceiptFolder);
				Directory.CreateDirectory(s_sReceiptFolder);
				File.WriteAllBytes(sPath, vbReceipt);
				if (fNew) {
					string sFolder = s_sReceiptFolder;
					AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(sFolder, true); } catch (Exception) { } };
				}
			}
		}

		/// <summary>
		/// Reads the product list: { "Products": [ { "ProductIdentifier", "LocalizedTitle", "LocalizedDescription",
		/// "Price" (a decimal string), "CurrencyCode", "PriceLocale" (e.g. "de_DE"), "SubscriptionPeriod" (Day, Week, Month, Year or null) } ] }.
		/// </summary>
		public static SKProduct[] LoadProducts()
		{
			var aOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using JsonDocument aDoc = JsonDocument.Parse(File.ReadAllText(ProductsPath), aOptions);
			var vProducts = new List<SKProduct>();
			foreach (JsonElement aItem in aDoc.RootElement.GetProperty("Products").EnumerateArray())
			{
				string sId = aItem.GetProperty("ProductIdentifier").GetString();
				if (string.IsNullOrEmpty(sId)) {
					throw new FormatException("A product without ProductIdentifier");
				}
				var aLocale = new NSLocale(_String(aItem, "PriceLocale") ?? "en_US");
				string sCurrency = _String(aItem, "CurrencyCode");
				if (!string.IsNullOrEmpty(sCurrency)) {
					SetCurrencyCode(aLocale, sCurrency);
				}
				SKProductSubscriptionPeriod aPeriod = null;
				string sPeriod = _String(aItem, "SubscriptionPeriod");
				if (!string.IsNullOrEmpty(sPeriod)) {
					aPeriod = new SKProductSubscriptionPeriod(Enum.Parse<SKProductPeriodUnit>(sPeriod, true));
				}
				vProducts.Add(new SKProduct(sId, _String(aItem, "LocalizedTitle") ?? sId, _String(aItem, "LocalizedDescription") ?? "",
					new NSDecimalNumber(_String(aItem, "Price") ?? "0"), aLocale, aPeriod));
			}
			return vProducts.ToArray();
		}

		static string _String(JsonElement aItem, string sName)
		{
			return aItem.TryGetProperty(sName, out JsonElement aValue) && aValue.ValueKind == JsonValueKind.String ? aValue.GetString() : null;
		}

		// the currency of a product's price locale (an Apple locale may name it, "de_DE@currency=EUR"; a CultureInfo can't)
		static readonly ConditionalWeakTable<NSLocale, string> s_aCurrencies = new ConditionalWeakTable<NSLocale, string>();

		internal static void SetCurrencyCode(NSLocale aLocale, string sCode) => s_aCurrencies.AddOrUpdate(aLocale, sCode);

		internal static string GetCurrencyCode(NSLocale aLocale) => s_aCurrencies.TryGetValue(aLocale, out string s) ? s : null;

		/// <summary>An NSError of StoreKit's domain with its message.</summary>
		public static NSError MakeError(SKError nCode, string sMessage)
		{
			return new NSError(new NSString(ERRORDOMAIN), (nint)(long)nCode, new NSDictionary(new NSString("NSLocalizedDescription"), new NSString(sMessage)));
		}

		/// <summary>
		/// Calls the delegate's method exported under the selector (an optional protocol method), as Objective-C does;
		/// does nothing when the delegate has none. Returns whether it was called.
		/// </summary>
		public static bool CallExport(object aTarget, string sSelector, params object[] vArgs)
		{
			if (aTarget == null) {
				return false;
			}
			for (Type aType = aTarget.GetType(); aType != null; aType = aType.BaseType)
			{
				foreach (MethodInfo aMethod in aType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var aExport = aMethod.GetCustomAttribute<ExportAttribute>(true);
					if (aExport == null || aExport.Selector != sSelector || aMethod.GetParameters().Length != vArgs.Length) {
						continue;
					}
					try {
						aMethod.Invoke(aTarget, vArgs);
					}
					catch (TargetInvocationException ex) when (ex.InnerException != null) {
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
					return true;
				}
			}
			return false;
		}
	}
}
