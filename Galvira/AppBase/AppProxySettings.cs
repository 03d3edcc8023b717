using System;
using System.Net;
using System.Net.Http;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The HTTP proxy the app's connections use: kept in the app's settings, put in force by <see cref="EstablishProxy"/>.
	/// </summary>
	public class AppProxySettings
		{
		/// <summary>Setting: use the HTTP proxy.</summary>
		public const string SETTING_USEHTTPPROXY = "ProxyUseHttp";
		/// <summary>Setting: the proxy's address.</summary>
		public const string SETTING_HTTPPROXYADDRESS = "ProxyHttpAddress";
		/// <summary>Setting: the proxy's port.</summary>
		public const string SETTING_HTTPPROXYPORT = "ProxyHttpPort";
		/// <summary>Setting: the proxy's user name.</summary>
		public const string SETTING_HTTPPROXYUSER = "ProxyHttpUser";
		/// <summary>Setting: the proxy's password.</summary>
		public const string SETTING_HTTPPROXYPASSWORD = "ProxyHttpPassword";

		private static IWebProxy g_aSystemProxy;
		private readonly AppSettings m_aSettings;

		/// <summary>
		/// The proxy settings kept in the given settings.
		/// </summary>
		public AppProxySettings(AppSettings aSettings)
			{
			m_aSettings = aSettings;
			}

		/// <summary>True when connections go through the HTTP proxy.</summary>
		public bool UseHttpProxy
			{
			get { return m_aSettings.GetBoolValue(SETTING_USEHTTPPROXY); }
			set { m_aSettings.SetBoolValue(SETTING_USEHTTPPROXY, value); }
			}

		/// <summary>The proxy's host name, address or URL.</summary>
		public string HttpProxyServerAddress
			{
			get { return m_aSettings.GetValue(SETTING_HTTPPROXYADDRESS); }
			set { m_aSettings.SetValue(SETTING_HTTPPROXYADDRESS, value); }
			}

		/// <summary>The proxy's port (0 = none).</summary>
		public int HttpProxyServerPort
			{
			get { return m_aSettings.GetIntValue(SETTING_HTTPPROXYPORT, 0); }
			set { m_aSettings.SetIntValue(SETTING_HTTPPROXYPORT, value); }
			}

		/// <summary>The user name for the proxy, or empty.</summary>
		public string HttpProxyUserName
			{
			get { return m_aSettings.GetValue(SETTING_HTTPPROXYUSER); }
			set { m_aSettings.SetValue(SETTING_HTTPPROXYUSER, value); }
			}

		/// <summary>The password for the proxy, or empty.</summary>
		public string HttpProxyPassword
			{
			get { return m_aSettings.GetValue(SETTING_HTTPPROXYPASSWORD); }
			set { m_aSettings.SetValue(SETTING_HTTPPROXYPASSWORD, value); }
			}

		/// <summary>
		/// Puts the settings in force for the app's HTTP connections (HttpClient's default proxy); off restores the system's proxy.
		/// </summary>
		public void EstablishProxy()
			{
			g_aSystemProxy ??= HttpClient.DefaultProxy;

			if (!UseHttpProxy || string.IsNullOrEmpty(HttpProxyServerAddress))
				{
				HttpClient.DefaultProxy = g_aSystemProxy;
				return;
				}

			string sAddress = HttpProxyServerAddress;
			if (!sAddress.Contains("://"))
				{
				sAddress = "http://" + sAddress;
				}
			UriBuilder aUri = new UriBuilder(sAddress);
			if (HttpProxyServerPort > 0)
				{
				aUri.Port = HttpProxyServerPort;
				}

			WebProxy aProxy = new WebProxy(aUri.Uri);
			if (!string.IsNullOrEmpty(HttpProxyUserName))
				{
				aProxy.Credentials = new NetworkCredential(HttpProxyUserName, HttpProxyPassword ?? string.Empty);
				}
			HttpClient.DefaultProxy = aProxy;
			}
		}
	}
