using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Computes the category totals again from the entries (the totals view is shown anew).
	/// </summary>
	public class CommandCategoryTotalsCalculate : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandCategoryTotalsCalculate";

		private readonly IBankingFormHost m_aHost;

		/// <summary>
		/// Creates the command.
		/// </summary>
		/// <param name="aHost">The banking window</param>
		public CommandCategoryTotalsCalculate(IBankingFormHost aHost) : base(COMMANDID, aHost)
		{
			m_aHost = aHost;
			Name = Txt.Get(COMMANDID + "_Name");
			Description = Name;
			IconName = "ToolReload";
			SetEnabled(aHost is IMainWindow);
		}

		/// <summary>
		/// Shows the totals view anew, which computes the totals.
		/// </summary>
		public override void Execute()
		{
			(m_aHost as IMainWindow)?.CommandNavigate(ViewID.Totals);
		}
	}
}
