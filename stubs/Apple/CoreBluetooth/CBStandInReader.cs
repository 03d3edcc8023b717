// Stand-in for Apple's CoreBluetooth framework (BankingZV runs on Linux): the one device its radio finds,
// a chipTAN TAN reader that advertises the chipTAN service and echoes what it is sent as an indication.
using System;
using System.Collections.Generic;
using Foundation;

namespace CoreBluetooth
{
	/// <summary>
	/// The stand-in chipTAN reader: the chipTAN service (00006001-0000-0041-4C50-574953450000) with a write characteristic
	/// (…6002…, write with and without response) and an indicate characteristic (…6003…). Its answer to a write is the bytes it was sent.
	/// </summary>
	internal static class CBStandInReader
	{
		/// <summary>The reader's name (CBPeripheral.Name).</summary>
		public const string NAME = "chipTAN reader (stand-in)";

		/// <summary>The signal strength reported with the discovery.</summary>
		public const int RSSI = -52;

		public const string CBErrorDomain = "CBErrorDomain";
		public const string CBATTErrorDomain = "CBATTErrorDomain";

		static readonly CBUUID s_aChipTANService = CBUUID.FromString("00006001-0000-0041-4C50-574953450000");
		static readonly CBUUID s_aChipTANWrite = CBUUID.FromString("00006002-0000-0041-4C50-574953450000");
		static readonly CBUUID s_aChipTANIndicate = CBUUID.FromString("00006003-0000-0041-4C50-574953450000");

		/// <summary>The services the reader offers.</summary>
		public static CBUUID[] ServiceUuids => new[] { s_aChipTANService };

		/// <summary>True when a scan for vServices (null or empty: any) finds the reader.</summary>
		public static bool AdvertisesAny(CBUUID[] vServices)
		{
			return vServices == null || vServices.Length == 0 || Array.IndexOf(vServices, s_aChipTANService) >= 0;
		}

		/// <summary>What the reader advertises: its name and that it is connectable.</summary>
		public static NSDictionary AdvertisementData()
		{
			return NSDictionary.FromObjectsAndKeys(new object[] { NAME, true }, new object[] { "kCBAdvDataLocalName", "kCBAdvDataIsConnectable" });
		}

		/// <summary>The characteristics of the service aService.</summary>
		public static IEnumerable<(CBUUID, CBCharacteristicProperties)> CharacteristicsOf(CBUUID aService)
		{
			if (aService == s_aChipTANService) {
				yield return (s_aChipTANWrite, CBCharacteristicProperties.Write | CBCharacteristicProperties.WriteWithoutResponse);
				yield return (s_aChipTANIndicate, CBCharacteristicProperties.Indicate);
			}
		}

		/// <summary>The characteristic of aService that carries the reader's answers.</summary>
		public static CBUUID IndicateUuidOf(CBUUID aService)
		{
			return aService == s_aChipTANService ? s_aChipTANIndicate : null;
		}

		/// <summary>The reader's answer to the bytes written: the same bytes.</summary>
		public static byte[] Answer(byte[] vbWritten)
		{
			return (byte[])vbWritten.Clone();
		}

		/// <summary>An error of the domain with the code, as CoreBluetooth reports it.</summary>
		public static NSError Error(string sDomain, long nCode)
		{
			return new NSError(new NSString(sDomain), (nint)nCode);
		}
	}
}
