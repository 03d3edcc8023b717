using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A file kept with an account (a statement PDF, an office document, a SEPA file …); its content is kept in the wallet.</summary>
	public class AcctFile : ModelObject
	{
		[JsonInclude, JsonPropertyName("fileName")] internal string m_FileName;
		[JsonInclude, JsonPropertyName("fileTitle")] internal string m_FileTitle;
		[JsonInclude, JsonPropertyName("fileType")] internal AcctFileType m_FileType;
		[JsonInclude, JsonPropertyName("status")] internal AcctFileStatus m_Status;
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("readStatus")] internal bool m_ReadStatus;
		[JsonInclude, JsonPropertyName("content")] internal byte[] m_Content;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctFile()
		{
		}


		/// <summary>The file's name.</summary>
		[JsonIgnore]
		public string FileName
		{
			get { return m_FileName; }
		}


		/// <summary>The title shown in the list.</summary>
		[JsonIgnore]
		public string FileTitle
		{
			get { return m_FileTitle; }
			set { SetField(ref m_FileTitle, value); }
		}


		/// <summary>The kind of file.</summary>
		[JsonIgnore]
		public AcctFileType FileType
		{
			get { return m_FileType; }
		}


		/// <summary>Complete or still arriving.</summary>
		[JsonIgnore]
		public AcctFileStatus Status
		{
			get { return m_Status; }
		}


		/// <summary>When it was added.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
		}


		/// <summary>True once the user opened it.</summary>
		[JsonIgnore]
		public bool ReadStatus
		{
			get { return m_ReadStatus; }
			set { SetField(ref m_ReadStatus, value); }
		}


		/// <summary>The account of a new file not yet added.</summary>
		[JsonIgnore]
		internal Acct m_aNewAcct;


		/// <summary>A file with its content.</summary>
		internal AcctFile(string sFileName, byte[] vContent)
		{
			m_FileName = sFileName;
			m_FileTitle = System.IO.Path.GetFileNameWithoutExtension(sFileName);
			m_Content = vContent ?? new byte[0];
			m_Date = DateTime.Now;
			m_Status = AcctFileStatus.Complete;
			string sExt = System.IO.Path.GetExtension(sFileName ?? String.Empty).ToLowerInvariant();
			m_FileType = (sExt == ".pdf") ? AcctFileType.PDF : (sExt == ".zip") ? AcctFileType.Zipped : (sExt == ".xml") ? AcctFileType.SEPA
				: (sExt == ".doc" || sExt == ".docx" || sExt == ".xls" || sExt == ".xlsx" || sExt == ".odt" || sExt == ".ods") ? AcctFileType.Office : AcctFileType.All;
		}


		/// <summary>The account the file is kept with.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return (Parent?.Parent as Acct) ?? m_aNewAcct; }
		}


		/// <summary>A path in the temporary folder for a preview of the file (the file's own name in a folder of its own).</summary>
		public string SuggestTempPreviewFileName()
		{
			string sFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BankingZV-" + OID.ToString(System.Globalization.CultureInfo.InvariantCulture));
			System.IO.Directory.CreateDirectory(sFolder);
			return System.IO.Path.Combine(sFolder, System.IO.Path.GetFileName(m_FileName ?? "file"));
		}


		/// <summary>The icon: by kind of file.</summary>
		public override string IconName
		{
			get { return "File" + m_FileType.ToString(); }
		}


		/// <summary>The file's content.</summary>
		internal byte[] Content
		{
			get { return m_Content ?? new byte[0]; }
		}


		/// <summary>The cells of a row: "Name", "FileName", "Date", "Type", "Size".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_FileTitle ?? m_FileName;
				case "FileName": return m_FileName;
				case "Date": return m_Date;
				case "Type": return m_FileType;
				case "Size": return (long)(m_Content?.Length ?? 0);
			}
			return base.GetTableValue(sColumn);
		}
	}
}
