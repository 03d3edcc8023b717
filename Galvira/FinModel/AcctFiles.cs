using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>The files kept with an account.</summary>
	public class AcctFiles : ModelObject
	{
		[JsonInclude, JsonPropertyName("items")] internal List<AcctFile> m_vItems = new List<AcctFile>();


		/// <summary>How many files there are.</summary>
		[JsonIgnore]
		public int Count
		{
			get { return m_vItems.Count; }
		}


		/// <summary>Adds a file to the account; the model is saved.</summary>
		/// <param name="aFile">The file</param>
		public void Add(AcctFile aFile)
		{
			if (aFile == null || m_vItems.Contains(aFile))
			{
				return;
			}
			m_vItems.Add(aFile);
			aFile.Attach(Model, this);
			Model?.OnModified();
		}


		/// <summary>Writes a file's content to a stream.</summary>
		/// <param name="aFile">The file</param>
		/// <param name="aStream">Target stream</param>
		/// <param name="fMarkRead">True to mark the file as read</param>
		/// <returns>False when it could not be written</returns>
		public static bool ExportFile(AcctFile aFile, Stream aStream, bool fMarkRead)
		{
			if (aFile == null || aStream == null)
			{
				return false;
			}
			try
			{
				byte[] vContent = aFile.Content;
				aStream.Write(vContent, 0, vContent.Length);
				aStream.Flush();
			}
			catch (IOException)
			{
				return false;
			}
			if (fMarkRead && !aFile.ReadStatus)
			{
				aFile.ReadStatus = true;
			}
			return true;
		}


		/// <summary>Writes a file's content to a path.</summary>
		/// <param name="aFile">The file</param>
		/// <param name="sFilePath">Target path</param>
		/// <returns>False when it could not be written</returns>
		public static bool Export(AcctFile aFile, string sFilePath)
		{
			try
			{
				using (FileStream aStream = new FileStream(sFilePath, FileMode.Create, FileAccess.Write))
				{
					return ExportFile(aFile, aStream, true);
				}
			}
			catch (Exception aEx) when (aEx is IOException || aEx is UnauthorizedAccessException || aEx is ArgumentException)
			{
				return false;
			}
		}


		/// <summary>The files.</summary>
		internal List<AcctFile> Items
		{
			get { return m_vItems; }
		}


		/// <summary>Joins the list and its files to the model.</summary>
		internal override void Attach(Model aModel, ModelObject aParent)
		{
			base.Attach(aModel, aParent);
			foreach (AcctFile aFile in m_vItems)
			{
				aFile.Attach(aModel, this);
			}
		}
	}
}
