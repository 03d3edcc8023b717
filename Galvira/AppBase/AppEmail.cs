using System;
using System.IO;

namespace Galvira.AppBase
	{
	/// <summary>
	/// An e-mail that the app hands to the mail program (IFormSendMailHost.SendEMail, App.LaunchEMail).
	/// </summary>
	public class AppEmail
		{
		/// <summary>Recipient address.</summary>
		public string Recipient { get; set; }

		/// <summary>Subject line.</summary>
		public string Subject { get; set; }

		/// <summary>Body text.</summary>
		public string Body { get; set; }

		/// <summary>Path of a file to attach, or null.</summary>
		public string AttachmentPath { get; set; }

		/// <summary>
		/// A mail to the manifest's support address: the body, then the app's and the system's versions;
		/// with the log file attached when asked and it exists. Null when the manifest has no support address.
		/// </summary>
		public static AppEmail CreateSupportEmail(string sBody, bool fAttachLogFile)
			{
			App aApp = App.Singleton;
			string sRecipient = aApp.Manifest.AppSupportEMail;
			if (string.IsNullOrEmpty(sRecipient))
				{
				return null;
				}

			AppEmail aEmail = new AppEmail
				{
				Recipient = sRecipient,
				Subject = aApp.Manifest.AppFullName + " " + aApp.AppBuild,
				Body = (sBody ?? string.Empty) + Environment.NewLine + Environment.NewLine
					+ aApp.Manifest.AppFullName + " " + aApp.AppBuild + ", " + aApp.PlatformName + " " + aApp.PlatformVersion,
				};

			string sLogFile = aApp.Logging.FileName;
			if (fAttachLogFile && File.Exists(sLogFile))
				{
				aEmail.AttachmentPath = sLogFile;
				}
			return aEmail;
			}
		}
	}
