using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Shows the settings.
	/// </summary>
	public class CommandShowSettings : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandShowSettings";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandShowSettings(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			IconName = "ToolSettings";
			SetEnabled(true);
		}

		/// <summary>
		/// Shows the settings.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandShowSettings();
		}
	}
}
