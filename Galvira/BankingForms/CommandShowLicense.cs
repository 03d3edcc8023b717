using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Shows the licence panel, or the store when the App Store sells the licence.
	/// </summary>
	public class CommandShowLicense : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandShowLicense";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandShowLicense(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			SetEnabled(true);
		}

		/// <summary>
		/// Shows the licence panel, or the store when the App Store sells the licence.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandShowLicenseWindow();
		}
	}
}
