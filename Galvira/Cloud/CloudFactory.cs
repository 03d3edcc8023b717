using System;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.Cloud
{
	/// <summary>Makes the cloud services this program supports: one, a cloud folder.</summary>
	public static class CloudFactory
	{
		/// <summary>Names of the supported cloud services.</summary>
		public static string[] GetSupportedCloudServiceNames()
		{
			return new string[] { CloudFolderService.SERVICENAME };
		}

		/// <summary>A service by name, or null for an unknown name.</summary>
		/// <param name="sName">Service name</param>
		public static ICloudService CreateService(string sName)
		{
			if (sName == CloudFolderService.SERVICENAME)
			{
				return new CloudFolderService();
			}
			return null;
		}

		/// <summary>The form that connects a service (sign-in and so on); null when the service connects directly, as the cloud folder does.</summary>
		/// <param name="sName">Service name</param>
		/// <param name="aWalletManager">The wallet manager to connect</param>
		public static FormPanel CreatePanel(string sName, WalletManager aWalletManager)
		{
			return null;
		}

		/// <summary>Status line for a connected service.</summary>
		/// <param name="aService">The service</param>
		public static string GetCloudStatusText(ICloudService aService)
		{
			if (aService == null)
			{
				return null;
			}
			if (!aService.IsAuthorized)
			{
				return Txt.Format("CloudFactory_StatusNotAvailable", aService.Name);
			}
			return Txt.Format("CloudFactory_StatusConnected", aService.Name);
		}
	}
}
