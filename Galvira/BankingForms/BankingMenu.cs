using System;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A menu of the banking window: its caption from the texts, its commands shared through the window's command collection.
	/// </summary>
	public abstract class BankingMenu : CommandStrip
	{
		/// <summary>The window's commands (may be null: the commands are then the menu's own).</summary>
		protected readonly CommandCollection m_vCommands;
		/// <summary>The banking window.</summary>
		protected readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the menu with the ID sType, captioned by the text "sType_Caption".
		/// </summary>
		protected BankingMenu(string sType, CommandCollection vCommands, IMainWindow aMainWindow) : base(sType, aMainWindow)
		{
			m_vCommands = vCommands;
			m_aMainWindow = aMainWindow;
			CaptionAccessText = Txt.Get(sType + "_Caption");
		}

		/// <summary>The window's command with this ID, made by fnCreate the first time.</summary>
		protected CommandInfo _Get(string sID, Func<CommandInfo> fnCreate)
		{
			return BankingCommands.Get(m_vCommands, sID, fnCreate);
		}
	}
}
