/*
 * Shows a read-only properties view of one wallet, built for a given WalletManager. The file path
 * and local modified time appear in disabled text boxes. A cloud modified-time box is added only
 * when the manager is cloud-authorized at creation, and OnFormFillIn expects a WalletInfo to fill
 * them.
 */
using System;
using Galvira.Forms;
using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.StartForms
{
	/// <summary>
	/// Start cloud properties panel.
	/// </summary>
	public class StartPropertiesPanel : FormPanelImpl
	{
		FormTextComponent m_aWalletLocationTextComp;
		FormTextComponent m_aWalletLocalModifiedTextComp;
		FormTextComponent m_aWalletRemoteModifiedTextComp;

		WalletManager m_aWalletManager;

		public StartPropertiesPanel(WalletManager aWalletManager)
		{
			m_aWalletManager = aWalletManager;
		}

		protected override void OnFormCreate()
		{
			this.FormTitle = Txt.Get("StartPropertiesPanel_FormTitle");

			this.AddSmallText(Txt.Get("StartPropertiesPanel_BodyText"));

			m_aWalletLocationTextComp = this.AddTextComponent(Txt.Get("StartPropertiesPanel_FileNameLabel"));
			m_aWalletLocationTextComp.Enabled = false;

			m_aWalletLocalModifiedTextComp = this.AddTextComponent(Txt.Get("StartPropertiesPanel_FileModifiedLabel"));
			m_aWalletLocalModifiedTextComp.Enabled = false;

			// The cloud box exists only if authorization held when the form was created, so
			// fill-in checks it for null.
			if (m_aWalletManager.CloudAuthorized)
			{
				m_aWalletRemoteModifiedTextComp = this.AddTextComponent(Txt.Format("StartPropertiesPanel_CloudModifiedLabel", m_aWalletManager.Cloud.Name));
				m_aWalletRemoteModifiedTextComp.Enabled = false;
			}
		}

		protected override void OnFormFillIn(Object aObject)
		{
			// A direct cast, so any object that is not a WalletInfo throws InvalidCastException.
			WalletInfo aWalletInfo = (WalletInfo)aObject;

			m_aWalletLocationTextComp.Text = aWalletInfo.FilePath;
			m_aWalletLocalModifiedTextComp.Text = aWalletInfo.LocalModifiedTimeText;

			if (m_aWalletRemoteModifiedTextComp != null)
			{
				m_aWalletRemoteModifiedTextComp.Text = aWalletInfo.RemoteModifiedTimeText;
			}
		}
	}
}
