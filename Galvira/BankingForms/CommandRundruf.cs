using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Send and receive with all bank contacts (<see cref="Banking.SendReceiveAll"/>).
	/// </summary>
	public class CommandRundruf : CommandMain
	{
		/// <summary>The command's ID (the window's toolbar knows it).</summary>
		public const string COMMANDID = "CommandRundruf";

		private readonly IBankingFormHost m_aHost;

		/// <summary>
		/// Creates the command.
		/// </summary>
		/// <param name="aHost">The host of the exchange's messages</param>
		public CommandRundruf(IBankingFormHost aHost) : base(COMMANDID, aHost)
		{
			m_aHost = aHost;
			Name = Txt.Get(COMMANDID + "_Name");
			Description = Txt.Get(COMMANDID + "_Description");
			IconName = "ToolRundruf";
			SetEnabled(true);
		}

		/// <summary>
		/// Sends and receives.
		/// </summary>
		public override void Execute()
		{
			Banking.SendReceiveAll(m_aHost, OnlineSendReceiveFlags.None);
		}
	}
}
