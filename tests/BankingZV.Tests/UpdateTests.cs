/*
 * Two tests drive the app's update path against a small HTTP server on the loopback address.
 * UpdateServer takes a free port, serves an update description for version 1.1.0 whose download
 * link points back at itself, and records every requested path in Asked. Its constructor aims the
 * UpdateUrl setting at the server and turns the update check on, and Dispose turns both back, so
 * each test wraps it in using. The tests then script the host with console lines and check the
 * printed console and the requested paths.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galvira.AppBase;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// Update Now runs the package update (download, signature check, which fails here), and opening a wallet
	/// checks for updates in the background unless the box is off; an update description is served on a free local port.
	/// </summary>
	public class UpdateTests
	{
		/// <summary>Serves an update description (version 1.1.0) and its blank package; while it runs, the setting UpdateUrl points at it and the check is on.</summary>
		sealed class UpdateServer : IDisposable
		{
			/// <summary>
			/// Written on the serving task and read by the test thread, hence a concurrent queue.
			/// </summary>
			readonly HttpListener m_aListener = new HttpListener();
			public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();
			readonly string m_sUrl;

			public UpdateServer()
			{
				// Port 0 lets the system pick a free port; it is read and released at once so
				// HttpListener can bind it.
				var aFree = new TcpListener(IPAddress.Loopback, 0);
				aFree.Start();
				m_sUrl = "http://127.0.0.1:" + ((IPEndPoint)aFree.LocalEndpoint).Port + "/";
				aFree.Stop();
				m_aListener.Prefixes.Add(m_sUrl);
				m_aListener.Start();
				Task.Run(_Serve);
				App.Singleton.Settings.SetValue(AppUpdate.SETTING_UPDATEURL, m_sUrl + "update.xml");
				App.Singleton.Update.UpdateDisableCheck = false;
			}

			/// <summary>
			/// Runs until GetContextAsync throws, which happens once Dispose closes the listener.
			/// </summary>
			async Task _Serve()
			{
				while (true) {
					HttpListenerContext aContext;
					try { aContext = await m_aListener.GetContextAsync(); } catch (Exception) { return; }
					Asked.Enqueue(aContext.Request.Url.AbsolutePath);
					// Only /update.xml gets content; the package request gets zero bytes, so the
					// downloaded package is blank and fails its signature check.
					byte[] vbBody = aContext.Request.Url.AbsolutePath != "/update.xml" ? new byte[0]
						: Encoding.UTF8.GetBytes("<update><version>1.1.0</version><download>" + m_sUrl + "BankingZV-1.1.0.pkg</download></update>");
					aContext.Response.OutputStream.Write(vbBody);
					aContext.Response.Close();
				}
			}

			public void Dispose()
			{
				m_aListener.Close();
				// Puts the settings back as TestHost.Initialize leaves them, so later tests make
				// no update requests.
				App.Singleton.Settings.SetValue(AppUpdate.SETTING_UPDATEURL, null);
				App.Singleton.Update.UpdateDisableCheck = true;
			}
		}

		[Fact]
		public void UpdateNow_FetchesThePackage_WhoseSignatureCheckFails_AndRemovesIt()
		{
			using var aServer = new UpdateServer();
			using BankingHost aHost = BankingHost.Open();
			aHost.Answer("click \"Check Now\"", "wait 1", "click OK", "click \"Update Now\"", "show", "click OK");
			aHost.Run("menu \"BankingZV/Check for Updates…\"", "show", "wait 2");

			// Where the update stores the downloaded package; the test expects it gone after the
			// failed check.
			string sPackage = Path.Combine(Path.GetTempPath(), "B4XUpdate", "MacBanking.pkg");
			Assert.Contains("sheet alert \"Downloading update…\"", aHost.Console.ToString());
			Assert.Contains("/BankingZV-1.1.0.pkg", aServer.Asked);
			Assert.Contains("run /usr/sbin/pkgutil --check-signature " + sPackage, aHost.Console.ToString());
			Assert.Contains("modal alert \"The update could not be installed.\"", aHost.Console.ToString());
			Assert.False(File.Exists(sPackage));
		}

		[Fact]
		public void OpeningAWallet_ChecksForUpdates_ItsNotificationOpensThePanel_UnlessTheBoxIsOff()
		{
			using var aServer = new UpdateServer();
			using BankingHost aHost = BankingHost.Open();
			string sShown = aHost.Run("wait 1", "show");
			// Takes the cell number after '#' on the notification's row; with no match the group
			// is empty, which the next assert rejects.
			string sCell = Regex.Match(sShown, "row \\d+: Version 1.1.0 is available.\\s*#(\\d+) ModelNotificationCell").Groups[1].Value;
			Assert.NotEqual("", sCell);

			aHost.Answer("show", "click \"Check for updates automatically\"", "click Done");
			aHost.Run("click #" + sCell);
			Assert.Contains("NSButton \"Update Now\"", aHost.Console.ToString());

			// Reopening after the box was switched off must send no further request, so the
			// request count before and after must match.
			int nAsked = aServer.Asked.Count;
			aHost.Reopen();
			aHost.Run("wait 1");
			Assert.Equal(nAsked, aServer.Asked.Count);
		}
	}
}
