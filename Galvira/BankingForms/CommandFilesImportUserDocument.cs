using System;
using Galvira.BankingViews;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Adds a document of the user's to an account's files. The files view does the job: executing raises
	/// <see cref="HandleExecute"/>.
	/// </summary>
	public class CommandFilesImportUserDocument : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandFilesImportUserDocument";

		/// <summary>
		/// Raised when the command is executed.
		/// </summary>
		public event EventHandler HandleExecute;

		/// <summary>
		/// Creates the command.
		/// </summary>
		/// <param name="aFilesView">The files view whose commands it is</param>
		public CommandFilesImportUserDocument(AcctFilesView aFilesView) : base(COMMANDID, null)
		{
			Name = Txt.Get(COMMANDID + "_Name");
			Description = Name;
			IconName = "ToolAddFile";
			SetEnabled(true);
		}

		/// <summary>
		/// Raises <see cref="HandleExecute"/>.
		/// </summary>
		public override void Execute()
		{
			HandleExecute?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Drops the handlers.
		/// </summary>
		public override void Dispose()
		{
			HandleExecute = null;
			base.Dispose();
		}
	}
}
