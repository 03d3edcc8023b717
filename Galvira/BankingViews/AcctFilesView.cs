using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The files kept with the chosen accounts.</summary>
	public class AcctFilesView : ModelObjectView<AcctFile>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:240*", "FileName:200", "Date:120");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctFilesView(AcctChoice aAcctChoice)
			: base(ViewID.Files, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		private CommandStrip m_aCommands;


		/// <summary>The view's commands ("CommandFilesImportUserDocument": add a file).</summary>
		public CommandStrip Commands
		{
			get
			{
				if (m_aCommands == null)
				{
					m_aCommands = new CommandStrip("AcctFilesView", null);
					m_aCommands.Add(new CommandFilesImportUserDocument(null));
				}
				return m_aCommands;
			}
		}


		/// <summary>The toolbar's "Add Document…": the import command (the files view adds the file).</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return (ChosenAccts.Length == 1) ? Commands.Get(CommandFilesImportUserDocument.COMMANDID) : null;
		}


		/// <summary>A new file of the (single) chosen account read from the disk, not yet added (add it with aFile.Acct.Files.Add); null when there is not exactly one account or the file cannot be read.</summary>
		/// <param name="sFilePath">Path of the file</param>
		public AcctFile NewFile(string sFilePath)
		{
			Acct[] vAccts = ChosenAccts;
			if (vAccts.Length != 1)
			{
				return null;
			}
			byte[] vContent;
			try
			{
				vContent = System.IO.File.ReadAllBytes(sFilePath);
			}
			catch (Exception aEx) when (aEx is System.IO.IOException || aEx is UnauthorizedAccessException || aEx is ArgumentException)
			{
				return null;
			}
			return new AcctFile(System.IO.Path.GetFileName(sFilePath), vContent) { m_aNewAcct = vAccts[0], m_aModel = vAccts[0].Model };
		}


		/// <summary>The badge: files not yet opened (null when there are none).</summary>
		public override string BadgeText
		{
			get
			{
				int nCount = GetObjects().Count(f => !f.ReadStatus);
				return (nCount > 0) ? nCount.ToString(CultureInfo.CurrentCulture) : null;
			}
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctFile> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.Files.Items).OrderBy(f => f.Date);
		}
	}
}
