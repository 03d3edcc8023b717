using System;

namespace Galvira.FinModel
{
	/// <summary>A notification of the sidebar: subject, text, an action when clicked, dismissable by the user.</summary>
	public class ModelNotification
	{
		private readonly ModelNotifications m_aOwner;
		private bool m_fCollapsed = true;


		/// <summary>A notification.</summary>
		/// <param name="sKey">Key that identifies it (a dismissed key is not shown again)</param>
		/// <param name="nSeverity">Weight</param>
		/// <param name="sIconName">Icon</param>
		/// <param name="sSubject">Subject line</param>
		/// <param name="sBodyText">Text</param>
		/// <param name="nAction">What a click does</param>
		/// <param name="oActionContext">The action's argument (ViewID, URL, …)</param>
		public ModelNotification(string sKey, ModelNotificationSeverity nSeverity, string sIconName, string sSubject, string sBodyText, ModelNotificationAction nAction, object oActionContext)
			: this(null, sKey, nSeverity, sIconName, sSubject, sBodyText, nAction, oActionContext)
		{
		}


		internal ModelNotification(ModelNotifications aOwner, string sKey, ModelNotificationSeverity nSeverity, string sIconName, string sSubject, string sBodyText, ModelNotificationAction nAction, object oActionContext)
		{
			m_aOwner = aOwner;
			Key = sKey;
			Severity = nSeverity;
			IconName = sIconName;
			Subject = sSubject;
			BodyText = sBodyText;
			Action = nAction;
			ActionContext = oActionContext;
			Dismissable = true;
		}


		/// <summary>The key that identifies the notification.</summary>
		public string Key { get; }

		/// <summary>The weight (colours).</summary>
		public ModelNotificationSeverity Severity { get; }

		/// <summary>The icon.</summary>
		public string IconName { get; }

		/// <summary>The subject line.</summary>
		public string Subject { get; }

		/// <summary>The text shown when expanded.</summary>
		public string BodyText { get; }

		/// <summary>An amount line (null if none).</summary>
		public string AmountText { get; internal set; }

		/// <summary>The amount of <see cref="AmountText"/>.</summary>
		public decimal DecValue { get; internal set; }

		/// <summary>What a click does.</summary>
		public ModelNotificationAction Action { get; }

		/// <summary>The action's argument.</summary>
		public object ActionContext { get; }

		/// <summary>The command a Command action runs.</summary>
		public string CommandID { get; internal set; }

		/// <summary>True when the user can dismiss it.</summary>
		public bool Dismissable { get; internal set; }

		/// <summary>True when it has a text to expand.</summary>
		public bool IsCollapsible
		{
			get { return !String.IsNullOrEmpty(BodyText); }
		}

		/// <summary>True while only the subject is shown; a change is told to the list (the sidebar shows it at once).</summary>
		public bool IsCollapsed
		{
			get { return m_fCollapsed; }
			set
			{
				m_fCollapsed = value;
				m_aOwner?.OnChanged();
			}
		}


		/// <summary>Runs an Exec action (the others are run by the window).</summary>
		public void Activate()
		{
			if (Action == ModelNotificationAction.Dismiss)
			{
				Dismiss();
			}
		}


		/// <summary>Takes the notification off the list for good (kept in the wallet).</summary>
		public void Dismiss()
		{
			(m_aOwner ?? ModelSession.Singleton?.Model.Notifications)?.Dismiss(this);
		}
	}
}
