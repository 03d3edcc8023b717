using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Adds a bank contact (FinTS).
	/// </summary>
	public class CommandNewFinContact : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandNewFinContact";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandNewFinContact(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			SetEnabled(true);
		}

		/// <summary>
		/// Adds a bank contact (FinTS).
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.NewFinContact(false);
		}
	}
}
