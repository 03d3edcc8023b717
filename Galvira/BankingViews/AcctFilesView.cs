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


		/// <summary>Adds a file from the disk to the (single) chosen account; false when there is not exactly one account or the file cannot be read.</summary>
		/// <param name="sFilePath">Path of the file</param>
		public bool NewFile(string sFilePath)
		{
			Acct[] vAccts = ChosenAccts;
			if (vAccts.Length != 1)
			{
				return false;
			}
			byte[] vContent;
			try
			{
				vContent = System.IO.File.ReadAllBytes(sFilePath);
			}
			catch (Exception aEx) when (aEx is System.IO.IOException || aEx is UnauthorizedAccessException || aEx is ArgumentException)
			{
				return false;
			}
			vAccts[0].Files.Add(new AcctFile(System.IO.Path.GetFileName(sFilePath), vContent));
			return true;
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
