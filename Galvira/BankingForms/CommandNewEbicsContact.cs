using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Adds an EBICS bank contact.
	/// </summary>
	public class CommandNewEbicsContact : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandNewEbicsContact";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandNewEbicsContact(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			SetEnabled(true);
		}

		/// <summary>
		/// Adds an EBICS bank contact.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.NewEBICSContact();
		}
	}
}
