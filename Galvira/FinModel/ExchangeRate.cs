using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>An exchange rate: how many units of a currency one unit of the base currency buys, on a date.</summary>
	public class ExchangeRate : ModelObject
	{
		[JsonInclude, JsonPropertyName("baseCurrency")] internal string m_BaseCurrency;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;
		[JsonInclude, JsonPropertyName("rate")] internal decimal m_Rate;
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("fixed")] internal bool m_Fixed;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal ExchangeRate()
		{
		}


		/// <summary>ISO code of the base currency (e.g. EUR).</summary>
		[JsonIgnore]
		public string BaseCurrency
		{
			get { return m_BaseCurrency; }
		}


		/// <summary>ISO code of the quoted currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
		}


		/// <summary>Units of the quoted currency per unit of the base currency.</summary>
		[JsonIgnore]
		public decimal Rate
		{
			get { return m_Rate; }
		}


		/// <summary>Date of the rate.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
		}


		/// <summary>True for a fixed rate the user entered (not replaced by fetched rates).</summary>
		[JsonIgnore]
		public bool Fixed
		{
			get { return m_Fixed; }
		}


		/// <summary>An amount converted with the model's latest rate between the currencies (directly, inverted, or via a common base); null when no rate is known.</summary>
		internal static decimal? Convert(Model aModel, decimal dAmount, string sFrom, string sTo)
		{
			if (String.Equals(sFrom, sTo, StringComparison.OrdinalIgnoreCase))
			{
				return dAmount;
			}
			if (aModel == null)
			{
				return null;
			}
			decimal? dFrom = _UnitsPerBase(aModel, sFrom, sTo);
			return dFrom.HasValue ? dAmount * dFrom.Value : (decimal?)null;
		}


		/// <summary>Units of sTo per unit of sFrom.</summary>
		private static decimal? _UnitsPerBase(Model aModel, string sFrom, string sTo)
		{
			List<ExchangeRate> vRates = aModel.Data.ExchangeRates.Where(r => r.m_Rate != 0).OrderByDescending(r => r.m_Date).ToList();
			ExchangeRate aRate = vRates.FirstOrDefault(r => r.m_BaseCurrency == sFrom && r.m_Currency == sTo);
			if (aRate != null) return aRate.m_Rate;
			aRate = vRates.FirstOrDefault(r => r.m_BaseCurrency == sTo && r.m_Currency == sFrom);
			if (aRate != null) return 1 / aRate.m_Rate;
			foreach (ExchangeRate aFrom in vRates.Where(r => r.m_Currency == sFrom))
			{
				ExchangeRate aTo = vRates.FirstOrDefault(r => r.m_BaseCurrency == aFrom.m_BaseCurrency && r.m_Currency == sTo);
				if (aTo != null) return aTo.m_Rate / aFrom.m_Rate;
			}
			return null;
		}


		/// <summary>The cells of a row: "BaseCurrency", "Currency", "CountryIcon", "Value", "Rate" (as text, with the rate's decimals), "Date", "Fixed".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "BaseCurrency": return m_BaseCurrency;
				case "Currency": return m_Currency;
				case "CountryIcon": return m_Currency;
				case "Value": return m_Rate;
				case "Rate": return ModelAmount.FormatAmount(m_Rate, Math.Max(2, (int)m_Rate.Scale));
				case "Date": return m_Date;
				case "Fixed": return m_Fixed;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
