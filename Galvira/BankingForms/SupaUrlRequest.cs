using Galvira.AppBase;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A payment request that a partner (a web shop) hands the app through its URL scheme (App.UrlRequest).
	/// </summary>
	public class SupaUrlRequest
	{
		private SupaUrlRequest(string sUrl)
		{
			Url = sUrl;
		}

		/// <summary>The request's URL.</summary>
		public string Url { get; private set; }

		/// <summary>
		/// The pending request of the app, null when there is none.
		/// </summary>
		public static SupaUrlRequest TryGetAppSupaUrlRequest()
		{
			System.Uri aUri = App.Singleton?.UrlRequest;
			return aUri == null ? null : new SupaUrlRequest(aUri.ToString());
		}

		/// <summary>The request's URL.</summary>
		public override string ToString()
		{
			return Url;
		}
	}
}
