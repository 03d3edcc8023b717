using AppKit;
using CoreGraphics;
using Foundation;

using Galvira.Mac;
using Galvira.Forms;
using Galvira.AppBase;
using Galvira.SuperWallet;


namespace Galvira.MacBackingShared
{
	//----------------------------------------
	//----------------------------------------
	#region classCommandMacTerminate

	public class CommandMacTerminate : CommandMain
	{
		public const string COMMANDID = "CommandMacTerminate";


		public CommandMacTerminate( IFormHost aFormHost ) : base( COMMANDID, aFormHost )
		{
			// The menu text is looked up by the command id, so the id and the text key must stay
			// the same.
			this.Name = Txt.Get(COMMANDID);
			this.ShortcutKeys = CommandShortcutKey.Q;
			
			this.SetEnabled(true);
		}

		public override void Execute()
		{
			// The banking main window is passed as the sender of the terminate request.
			NSApplication.SharedApplication.Terminate( BankingMainWindowController.Shared.Window );
		}


		//--------
		public override void Dispose()
		{
			// if you want to release resource at this level and prevent further usage
			// Note: don't forget to call the base class
			base.Dispose();
		}
	}

	#endregion


	//----------------------------------------
	//----------------------------------------
	public class CommandMacClose : CommandMain
	{
		public const string COMMANDID = "CommandMacClose";
	
		private NSWindow m_aWindow;
		
		public CommandMacClose( IFormHost aFormHost, NSWindow aWindow ) : base( COMMANDID, aFormHost )
		{
			m_aWindow = aWindow;
			
			this.Name = Txt.Get( COMMANDID );
			this.SetEnabled(true);
		}

		public override void Execute()
		{
			// PerformClose behaves like clicking the close button, so the window's delegate can
			// still refuse to close.
			m_aWindow.PerformClose( m_aWindow );
		}


		//--------
		public override void Dispose()
		{
			// Drops the window reference. After Dispose, Execute has no window to close.
			m_aWindow = null;

			// if you want to release resource at this level and prevent further usage
			// Note: don't forget to call the base class
			base.Dispose();
		}
	}

}
