using System;
using AppKit;
using Foundation;
using Galvira.InAppPurchase;

namespace Galvira.AppBase.Apple
	{
	/// <summary>
	/// The Mac app: its platform, its update, and the host effects (web pages, phone, mail) done through the workspace.
	/// </summary>
	public class AppImpl : App
		{
		/// <summary>
		/// Creates the Mac app. The sandboxed App Store build (setting <see cref="App.AppSandboxed"/>) gets the App Store (<see cref="InAppStore"/>).
		/// </summary>
		public AppImpl()
			{
			if (AppSandboxed)
				{
				SetAppSingleton(this, null);	// the store reads the manifest through App.Singleton: this is the running app from here on
				InAppStore.Singleton = new InAppPurchaseStoreImpl();
				}
			}

		/// <summary>
		/// The Mac.
		/// </summary>
		public override AppPlatform Platform
			{
			get { return AppPlatform.Mac; }
			}

		/// <summary>
		/// "macOS".
		/// </summary>
		public override string PlatformName
			{
			get { return "macOS"; }
			}

		/// <summary>
		/// The macOS version (<see cref="MacInfo"/>).
		/// </summary>
		public override string PlatformVersion
			{
			get { return MacInfo.MAJOR + "." + MacInfo.MINOR + "." + MacInfo.PATCH; }
			}

		/// <summary>
		/// The Mac update, which downloads, checks and installs the installer package.
		/// </summary>
		protected override AppUpdate CreateUpdate()
			{
			return new AppUpdateImpl(this);
			}

		/// <summary>
		/// Opens the web page through the workspace.
		/// </summary>
		public override bool LaunchWebPage(string sUrl)
			{
			if (string.IsNullOrWhiteSpace(sUrl))
				{
				return false;
				}
			return NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(sUrl.Trim()));
			}

		/// <summary>
		/// Dials the number through the workspace (a tel: URL, which the Mac hands to its phone app).
		/// </summary>
		public override bool LaunchPhoneDialer(string sPhoneNumber)
			{
			if (string.IsNullOrWhiteSpace(sPhoneNumber))
				{
				return false;
				}
			string sDigits = string.Concat(Array.FindAll(sPhoneNumber.ToCharArray(), c => char.IsDigit(c) || c == '+'));
			return NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("tel:" + sDigits));
			}

		/// <summary>
		/// Hands the e-mail to the mail program through the workspace (a mailto: URL with subject and body).
		/// </summary>
		public override bool LaunchEMail(AppEmail aEmail)
			{
			if (aEmail == null || string.IsNullOrWhiteSpace(aEmail.Recipient))
				{
				return false;
				}
			string sUrl = "mailto:" + aEmail.Recipient.Trim()
				+ "?subject=" + Uri.EscapeDataString(aEmail.Subject ?? string.Empty)
				+ "&body=" + Uri.EscapeDataString(aEmail.Body ?? string.Empty);
			if (!string.IsNullOrEmpty(aEmail.AttachmentPath))
				{
				sUrl += "&attachment=" + Uri.EscapeDataString(aEmail.AttachmentPath);
				}
			return NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(sUrl));
			}
		}
	}
