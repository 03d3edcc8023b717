/*
 * Mac implementation of the wallet start actions, which sends each request to the main window
 * controller. Creating a wallet runs the controller's new-document action, opening runs its
 * open-existing action, and importing falls back to the base class.
 */
using CoreGraphics;

using AppKit;
using Foundation;

using Galvira.AppBase;
using Galvira.SubFileSystem;
using Galvira.Swat;
using Galvira.Forms;
using Galvira.Utilities;
using Galvira.StartForms;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    public class StartWalletManagerMac : StartWalletManager
    {
		/// <summary>
		/// Typed reference to the same controller given to the base constructor, used to call its
		/// Mac menu actions.
		/// </summary>
		SwatMainWindowController m_aStartController;
		public StartWalletManagerMac(SwatMainWindowController aStartController) : base(aStartController)
        {
			m_aStartController = aStartController;
        }

        public override void CreateWallet()
        {
            m_aStartController.NewDocumentMenuItemClicked();
        }

        public override void OpenWallet()
        {
			// Most commonly, the wallet requested by the user will 
			// be the one in our default location
            m_aStartController.OpenExistingItem();
        }

        public override void ImportWallet(bool fReplaceDefaultFile)
        {
            base.ImportWallet(fReplaceDefaultFile);
		}

		public override void ExportWallet(WalletInfo aWalletInfo)
        {

		}
	}
	/// @}
}
