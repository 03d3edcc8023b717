using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Swat;
using Galvira.Mac;

namespace Galvira.MacBackingShared;

/// <summary>
/// Main
/// </summary>
public static class MainController {

	/// <summary>
	/// Create
	/// </summary>
	/// <param name="aParentWindow"></param>
	/// <param name="aWalletInfo"></param>
	/// <param name="aOnCompletion"></param>
	public static void Create(NSWindow aParentWindow, WalletInfo aWalletInfo, Action<NSWindowController> aOnCompletion) {

		// Display prompt
		NSAlert aAlert = null;
		// aAlert is passed by ref so the callback below can hide the same prompt.
		FormHostHelper.ShowPrompt(aParentWindow, ref aAlert, aWalletInfo.WalletName, Txt.Get("MainController_PleaseWait"));

		// Create Model object to open onces the data base key it known - this object can then be passed due to flags to the ModelSession
		System.Threading.SynchronizationContext aContext = System.Threading.SynchronizationContext.Current;
		// The model is constructed on the calling thread. Only ModelSession.Create runs on the
		// worker.
		Model aModel = new Model(aWalletInfo.WalletFile, aWalletInfo.TouchKeyName);

		// Initalize the model async to not block the UI
		Task.Run(() => {
			bool fSuccess = false;
			try {
				ModelSession.Create(aModel);
				fSuccess = true;
			} catch (Exception ex) {
				// Any failure is logged and reported only through the generic cannot-open message.
				App.Singleton.Logging.Exception(ex);
			}

			// Send runs the result handling on the captured UI context. Both branches hide the
			// prompt first.
			aContext.Send((o) => {

				// Model session was created
				if (fSuccess == true) {

					// Hide wait dialogue
					FormHostHelper.HidePrompt(ref aAlert);

					// Return the created controller
					BankingMainWindowController aBankingMainWindowController = new();

					// Allows the caller to use the returned value
					aOnCompletion?.Invoke(aBankingMainWindowController);

					// We are done
					return;
				}

				// Dispose session
				ModelSession.Singleton?.Dispose();

				// Hide wait dialogue
				FormHostHelper.HidePrompt(ref aAlert);

				// No handle was issued
				MsgBox.ShowError(Txt.Get("MainController_CannotOpenWallet"));

			}, null);

		});

	}
}
