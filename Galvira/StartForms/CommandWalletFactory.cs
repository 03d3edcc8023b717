/*
 * Builds the wallet menu strips from command IDs and creates each wallet command on demand. Every
 * add method routes its IDs through ProduceCommand, which returns the instance already in the
 * owner collection or else constructs, registers and returns a new one, so strips built from the
 * same collection share command objects. AddMainCommands covers creating, opening and importing,
 * AddContextCommands the per-wallet actions, and AddOEMContextCommands a variant set. App
 * sandboxing, biometric support and private wallet storage decide whether some commands appear.
 */
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Factory to create wallet Commands.
	public static class CommandWalletFactory
	{
		/// <summary>
		/// Adds create, open and import in that order; open is left out when the app runs
		/// sandboxed.
		/// </summary>
		public static void AddMainCommands(CommandStrip aCommandStrip,
			CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager)
		{
			void __AddCommand(string sCommandId)
			{
				CommandInfo vCommand = ProduceCommand(vOwnerCollection,
					aSwatManager, sCommandId);
				aCommandStrip.Add(vCommand);
			}

			__AddCommand(CommandWalletCreate.COMMANDID);
			if (!App.Singleton.AppSandboxed)
			{
				__AddCommand(CommandWalletOpen.COMMANDID);
			}
			__AddCommand(CommandWalletImport.COMMANDID);
		}


		/// <summary>
		/// The add order is the menu order: push and pull, a divider, then rename, change password,
		/// defrag and delete, then remove unless sandboxed, a divider and backup info. An extra
		/// divider and biometry follow only when biometric authentication is available.
		/// </summary>
		public static void AddContextCommands(CommandStrip aCommandStrip,
			CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager)
		{
			void __AddCommand(string sCommandId)
			{
				CommandInfo vCommand = ProduceCommand(vOwnerCollection,
					aSwatManager, sCommandId);
				aCommandStrip.Add(vCommand);
			}

			__AddCommand(CommandWalletPush.COMMANDID);
			__AddCommand(CommandWalletPull.COMMANDID);
			aCommandStrip.AddDivider();
			__AddCommand(CommandWalletRename.COMMANDID);
			__AddCommand(CommandWalletChangePassword.COMMANDID);
			__AddCommand(CommandWalletDefrag.COMMANDID);
			__AddCommand(CommandWalletDelete.COMMANDID);
			if (!App.Singleton.AppSandboxed)
			{
				__AddCommand(CommandWalletRemove.COMMANDID);
			}
			aCommandStrip.AddDivider();
			__AddCommand(CommandWalletShowBackupInfo.COMMANDID);
			if (TouchKey.HasBiometricAuthentication)
			{
				aCommandStrip.AddDivider();
				__AddCommand(CommandWalletManageBiometry.COMMANDID);
			}
		}


		/// <summary>
		/// OEM variant: it has no push, pull, rename or remove, but it adds forgotten password, and
		/// it puts import and export at the end only when wallets are not in private storage.
		/// </summary>
		public static void AddOEMContextCommands(CommandStrip aCommandStrip,
			CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager)
		{
			void __AddCommand(string sCommandId)
			{
				CommandInfo vCommand = ProduceCommand(vOwnerCollection,
					aSwatManager, sCommandId);
				aCommandStrip.Add(vCommand);
			}

			__AddCommand(CommandWalletChangePassword.COMMANDID);
			__AddCommand(CommandWalletDefrag.COMMANDID);
			__AddCommand(CommandWalletForgottenPassword.COMMANDID);
			__AddCommand(CommandWalletDelete.COMMANDID);

			aCommandStrip.AddDivider();
			__AddCommand(CommandWalletShowBackupInfo.COMMANDID);
			if (TouchKey.HasBiometricAuthentication)
			{
				aCommandStrip.AddDivider();
				__AddCommand(CommandWalletManageBiometry.COMMANDID);
			}

			// This divider is added before the storage check, so with private storage the strip
			// ends in a divider.
			aCommandStrip.AddDivider();
			if (!aSwatManager.WalletManager.WalletPrivateStorage)
			{
				__AddCommand(CommandWalletImport.COMMANDID);
				__AddCommand(CommandWalletExport.COMMANDID);
			}
		}


		/// <summary>
		/// Repeat calls with one ID return the stored instance. For example, context and OEM menus
		/// built from one collection both get the same CommandWalletDelete object.
		/// </summary>
		public static CommandInfo ProduceCommand(CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager,
			string sCommandId)
		{
			CommandInfo vCommand = vOwnerCollection.Get(sCommandId);
			if (vCommand != null)
				return vCommand;

			// Any ID not listed below leaves vCommand null, so nothing is registered and null is
			// returned.
			switch (sCommandId)
			{
			case CommandWalletCreate.COMMANDID:
				vCommand = new CommandWalletCreate(aSwatManager);
				break;

			case CommandWalletOpen.COMMANDID:
				vCommand = new CommandWalletOpen(aSwatManager);
				break;

			case CommandWalletImport.COMMANDID:
				vCommand = new CommandWalletImport(aSwatManager);
				break;

			case CommandWalletExport.COMMANDID:
				vCommand = new CommandWalletExport(aSwatManager);
				break;

			case CommandWalletPush.COMMANDID:
				vCommand = new CommandWalletPush(aSwatManager);
				break;

			case CommandWalletPull.COMMANDID:
				vCommand = new CommandWalletPull(aSwatManager);
				break;

			case CommandWalletRename.COMMANDID:
				vCommand = new CommandWalletRename(aSwatManager);
				break;

			case CommandWalletChangePassword.COMMANDID:
				vCommand = new CommandWalletChangePassword(aSwatManager);
				break;

			case CommandWalletDefrag.COMMANDID:
				vCommand = new CommandWalletDefrag(aSwatManager);
				break;

			case CommandWalletDelete.COMMANDID:
				vCommand = new CommandWalletDelete(aSwatManager);
				break;

			case CommandWalletRemove.COMMANDID:
				vCommand = new CommandWalletRemove(aSwatManager);
				break;

			case CommandWalletShowBackupInfo.COMMANDID:
				vCommand = new CommandWalletShowBackupInfo(aSwatManager);
				break;

			case CommandWalletManageBiometry.COMMANDID:
				vCommand = new CommandWalletManageBiometry(aSwatManager);
				break;

			case CommandWalletForgottenPassword.COMMANDID:
				vCommand = new CommandWalletForgottenPassword(aSwatManager);
				break;
			}

			if (vCommand != null)
				vOwnerCollection.Add(vCommand);

			return vCommand;
		}
	}
}
