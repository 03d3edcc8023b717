using System;
using System.Net.Http;

namespace Galvira.Interweb
{
	/// <summary>Sends <see cref="HttpRequest"/>s (over System.Net.Http, with the app's proxy settings).</summary>
	public class HttpClient
	{
		private static readonly TimeSpan TIMEOUT = TimeSpan.FromMinutes(5);


		/// <summary>Sends a request and waits for its answer: sets its status and body.</summary>
		/// <param name="aRequest">The request</param>
		/// <param name="fThrowOnError">True: a failed connection throws; false: it leaves the status 0</param>
		public void HttpSendRequest(HttpRequest aRequest, bool fThrowOnError)
		{
			if (aRequest == null)
			{
				throw new ArgumentNullException(nameof(aRequest));
			}
			try
			{
				using (System.Net.Http.HttpClient aClient = new System.Net.Http.HttpClient { Timeout = TIMEOUT })
				using (HttpRequestMessage aMessage = new HttpRequestMessage(new HttpMethod(aRequest.Method), aRequest.Url))
				{
					if (aRequest.RequestData != null)
					{
						aMessage.Content = new ByteArrayContent(aRequest.RequestData);
					}
					using (HttpResponseMessage aResponse = aClient.Send(aMessage))
					{
						aRequest.HttpStatus = (int)aResponse.StatusCode;
						using (System.IO.MemoryStream aStream = new System.IO.MemoryStream())
						{
							aResponse.Content.ReadAsStream().CopyTo(aStream);
							aRequest.ResponseData = aStream.ToArray();
						}
					}
				}
			}
			catch (Exception) when (!fThrowOnError)
			{
				aRequest.HttpStatus = 0;
				aRequest.ResponseData = null;
			}
		}
	}
}
