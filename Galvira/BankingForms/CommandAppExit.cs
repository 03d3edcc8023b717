using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Quits the application.
	/// </summary>
	public class CommandAppExit : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandAppExit";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandAppExit(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			SetEnabled(true);
		}

		/// <summary>
		/// Quits the application.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandAppExit();
		}
	}
}
