using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Shows the online traces (what was asked and answered in each online exchange).
	/// </summary>
	public class CommandShowOnlineTraces : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandShowOnlineTraces";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandShowOnlineTraces(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			SetEnabled(true);
		}

		/// <summary>
		/// Shows the online traces (what was asked and answered in each online exchange).
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.ShowOnlineTraces();
		}
	}
}
