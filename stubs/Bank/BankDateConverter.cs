// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Galvira.StandIn.Bank
{
	/// <summary>Dates in the folder's files: "yyyy-MM-dd" (a time of day is kept when there is one).</summary>
	internal class BankDateConverter : JsonConverter<DateTime>
	{
		public override DateTime Read(ref Utf8JsonReader aReader, Type aType, JsonSerializerOptions aOptions)
		{
			string sText = aReader.GetString();
			return DateTime.Parse(sText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}


		public override void Write(Utf8JsonWriter aWriter, DateTime tValue, JsonSerializerOptions aOptions)
		{
			aWriter.WriteStringValue(tValue.TimeOfDay == TimeSpan.Zero
				? tValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
				: tValue.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
		}
	}
}
