using System;

namespace Galvira.FinModel
{
	/// <summary>What a notification of the sidebar does when clicked.</summary>
	public enum ModelNotificationAction
	{
		/// <summary>Nothing</summary>
		None = 0,
		/// <summary>Runs its own action</summary>
		Exec = 1,
		/// <summary>Refreshes the licence status</summary>
		PayLicenseStatusRefresh = 2,
		/// <summary>Runs send and receive</summary>
		Banking = 3,
		/// <summary>Shows the update panel</summary>
		InformAppUpdate = 4,
		/// <summary>Shows a payment request</summary>
		InformSupaUrl = 5,
		/// <summary>Opens a view (ActionContext: ViewID)</summary>
		Navigate = 6,
		/// <summary>Opens the outbox</summary>
		ShowOutbox = 7,
		/// <summary>Opens a link (ActionContext: URL)</summary>
		OpenUrl = 8,
		/// <summary>Adds an offline account</summary>
		NewAccount = 9,
		/// <summary>Adds an EBICS contact</summary>
		NewEbicsContact = 10,
		/// <summary>Adds a FinTS contact</summary>
		NewFinContact = 11,
		/// <summary>Runs a command (CommandID)</summary>
		Command = 12,
		/// <summary>Dismisses the notification</summary>
		Dismiss = 13
	}
}
