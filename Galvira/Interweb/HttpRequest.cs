using System;

namespace Galvira.Interweb
{
	/// <summary>An HTTP request and, once sent by <see cref="HttpClient"/>, its answer.</summary>
	public class HttpRequest
	{
		/// <summary>A request.</summary>
		/// <param name="sUrl">The address</param>
		/// <param name="sMethod">"GET", "POST", …</param>
		/// <param name="aRequestData">The body (null: none)</param>
		public HttpRequest(string sUrl, string sMethod, byte[] aRequestData)
		{
			Url = sUrl;
			Method = sMethod ?? "GET";
			RequestData = aRequestData;
		}

		/// <summary>The address.</summary>
		public string Url { get; }

		/// <summary>The method.</summary>
		public string Method { get; }

		/// <summary>The body sent.</summary>
		public byte[] RequestData { get; }

		/// <summary>The answer's HTTP status (0 until answered or when the connection failed).</summary>
		public int HttpStatus { get; internal set; }

		/// <summary>The answer's body (null until answered).</summary>
		public byte[] ResponseData { get; internal set; }
	}
}
