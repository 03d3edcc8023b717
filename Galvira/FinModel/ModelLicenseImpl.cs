using System;
using Galvira.AppBase;

namespace Galvira.FinModel
{
	/// <summary>The licence rule: the app's licence decides (no key exists here, so an install gets what an unlicensed one gets).</summary>
	public class ModelLicenseImpl : ModelLicense
	{
		private const string NOTIFICATIONKEY = "License.NotLicensed";


		/// <summary>True only with a valid licence.</summary>
		public override bool HasBankingAccess
		{
			get { return App.Singleton != null && App.Singleton.License != null && App.Singleton.License.IsLicensed; }
		}


		/// <summary>Without a licence: a hint whose click checks the licence status again.</summary>
		public override void ProduceNotifications(Model aModel)
		{
			if (aModel == null)
			{
				return;
			}
			aModel.Notifications.RemoveKey(NOTIFICATIONKEY);
			if (!HasBankingAccess)
			{
				aModel.Notifications.AddNotification(new ModelNotification(NOTIFICATIONKEY, ModelNotificationSeverity.Hint, "NotificationLicense", Txt.Get("ModelLicense_NotLicensedSubject"), Txt.Get("ModelLicense_NotLicensedBody"), ModelNotificationAction.PayLicenseStatusRefresh, null));
			}
		}
	}
}
