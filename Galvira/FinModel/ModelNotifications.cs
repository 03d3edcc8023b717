using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galvira.AppBase;

namespace Galvira.FinModel
{
	/// <summary>The notifications of the sidebar, made from the model's state; those the user dismissed are left out.</summary>
	public class ModelNotifications : IEnumerable<ModelNotification>
	{
		private readonly Model m_aModel;
		private readonly List<ModelNotification> m_vItems = new List<ModelNotification>();
		private bool m_fUpdateChecked;
		private string m_sUpdateVersion;


		internal ModelNotifications(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>Raised when the list changes.</summary>
		public event EventHandler Changed;


		/// <summary>How many notifications are shown.</summary>
		public int Count
		{
			get { return m_vItems.Count; }
		}


		/// <summary>Adds a notification (unless its key was dismissed or is already listed).</summary>
		/// <param name="aNotification">The notification</param>
		public void AddNotification(ModelNotification aNotification)
		{
			if (aNotification == null || m_aModel.Data.DismissedNotifications.Contains(aNotification.Key) || m_vItems.Any(n => n.Key == aNotification.Key))
			{
				return;
			}
			m_vItems.Add(new ModelNotification(this, aNotification.Key, aNotification.Severity, aNotification.IconName, aNotification.Subject, aNotification.BodyText, aNotification.Action, aNotification.ActionContext)
			{
				AmountText = aNotification.AmountText,
				DecValue = aNotification.DecValue,
				CommandID = aNotification.CommandID,
				Dismissable = aNotification.Dismissable
			});
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>Takes the notification with the key off the list (not dismissed: it may come again).</summary>
		/// <param name="sKey">The key</param>
		public void RemoveKey(string sKey)
		{
			if (m_vItems.RemoveAll(n => n.Key == sKey) > 0)
			{
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}


		/// <summary>The notifications.</summary>
		public IEnumerator<ModelNotification> GetEnumerator()
		{
			return m_vItems.ToList().GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		/// <summary>Makes the list from the model's state: a first account, orders waiting in the outbox, the licence, a newer version of the app.</summary>
		internal void Produce()
		{
			m_vItems.Clear();
			if (m_aModel.Data.Accts.Count == 0)
			{
				AddNotification(new ModelNotification("Model.NoAccount", ModelNotificationSeverity.Info, "NotificationNewAccount", Txt.Get("ModelNotification_NoAccountSubject"), Txt.Get("ModelNotification_NoAccountBody"), ModelNotificationAction.NewAccount, null));
			}
			int nOrders = m_aModel.Data.Outbox.Count;
			if (nOrders > 0)
			{
				AddNotification(new ModelNotification("Model.Outbox." + nOrders, ModelNotificationSeverity.Hint, "NotificationOutbox", Txt.Format("ModelNotification_OutboxSubject", nOrders), null, ModelNotificationAction.ShowOutbox, null) { Dismissable = false });
			}
			ModelLicense.Singleton?.ProduceNotifications(m_aModel);
			_ProduceAppUpdate();
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>Tells the listeners that a notification changed (e.g. it was expanded).</summary>
		internal void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>Unless the user switched the check off: checks for a newer version in the background the first time; a newer version is a notification that opens the update panel.</summary>
		private void _ProduceAppUpdate()
		{
			App aApp = App.Singleton;
			if (aApp == null || !aApp.SupportsUpdates || aApp.Update.UpdateDisableCheck)
			{
				return;
			}
			if (!m_fUpdateChecked)
			{
				m_fUpdateChecked = true;
				aApp.Update.DownloadUpdateXmlAsync(nResult =>
				{
					m_sUpdateVersion = nResult != AppUpdate.DownloadUpdateResult.UpdateAvailable ? null : aApp.Update.BetaUpdateAvailable ? aApp.Update.BetaUpdateVersion : aApp.Update.UpdateVersion;
					_ProduceAppUpdate();
				});
			}
			else if (m_sUpdateVersion != null)
			{
				AddNotification(new ModelNotification("App.Update." + m_sUpdateVersion, ModelNotificationSeverity.Info, "NotificationUpdate", Txt.Format("StartUpdatePanel_VersionBodyText", m_sUpdateVersion), null, ModelNotificationAction.InformAppUpdate, null));
			}
		}


		/// <summary>Dismisses a notification: off the list, and its key kept in the wallet.</summary>
		internal void Dismiss(ModelNotification aNotification)
		{
			if (!m_vItems.Remove(aNotification))
			{
				return;
			}
			if (!m_aModel.Data.DismissedNotifications.Contains(aNotification.Key))
			{
				m_aModel.Data.DismissedNotifications.Add(aNotification.Key);
			}
			m_aModel.OnModified();
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}
