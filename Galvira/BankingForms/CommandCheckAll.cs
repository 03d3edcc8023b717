using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Marks every new (unread) statement entry of the wallet as read.
	/// </summary>
	public class CommandCheckAll : CommandMain
	{
		/// <summary>The command's ID (the window's toolbar knows it).</summary>
		public const string COMMANDID = "CommandCheckAll";

		/// <summary>
		/// Creates the command.
		/// </summary>
		/// <param name="aHost">The host</param>
		public CommandCheckAll(IBankingFormHost aHost) : base(COMMANDID, aHost)
		{
			Name = Txt.Get(COMMANDID + "_Name");
			Description = Txt.Get(COMMANDID + "_Description");
			IconName = "ToolCheckAll";
			SetEnabled(true);
		}

		/// <summary>
		/// Marks the entries as read.
		/// </summary>
		public override void Execute()
		{
			Model aModel = ModelSession.Singleton?.Model;
			if (aModel == null)
			{
				return;
			}
			aModel.Accts.BeginUpdate();
			foreach (Acct aAcct in aModel.Accts.GetAccts(AcctTypes.All, true, true))
			{
				foreach (AcctStmtEntry aEntry in aAcct.Entries)
				{
					if (!aEntry.ReadStatus)
					{
						aEntry.ReadStatus = true;
					}
				}
			}
			aModel.Accts.EndUpdate();
		}
	}
}
