namespace Galvira.AppBase
	{
	/// <summary>
	/// An e-mail that the app hands to the mail program (IFormSendMailHost.SendEMail).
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
		}
	}
