/*
 * Renames a wallet entry through a single name field that submits on Enter. On submit it builds
 * the new file name, adding the wallet suffix for wallets, calls RenameWallet only if the result
 * differs from the current FileName, and closes the form in either case.
 */
using System;

using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.StartForms
{
	/// <summary>
	/// Start rename panel.
	/// </summary>
	public class StartRenamePanel : StartBasePanel
	{
		public StartRenamePanel(WalletManager aWalletManager)
			: base(aWalletManager)
		{
		}

		protected override void OnFormCreate()
		{
			this.FormTitle = Txt.Get("StartRenamePanel_FormTitle");

			var aNameComponent = this.AddNameFormComponents();
			aNameComponent.SelectAllWhenFocused = true;
			aNameComponent.SubmitOnEnter = true;

			this.SetDefaultComponent(aNameComponent);
		}

		protected override void OnFormSubmit(Object aObject, Boolean fAddObject, Action fnCloseForm)
		{
			WalletInfo aWalletInfo = (WalletInfo)aObject;
			String sNewName = this.WalletName;

			if (aWalletInfo.IsWallet)
			{
				sNewName += WalletManager.WalletSuffix;
			}

			// String != compares ordinally, so a change in letter case alone still renames.
			if (sNewName != aWalletInfo.FileName)
			{
				this.WalletManager.RenameWallet(aWalletInfo, sNewName);
			}

			fnCloseForm();
		}
	}
}
