/*
 * Persists table column layouts as text in app settings and reads them back as Column objects.
 * Each column is encoded as "identifier,visible,width" with visible stored as 1 or 0, and columns
 * are joined with '|' under a table-name key. SaveConfig snapshots live NSTableColumns and
 * GetConfigColumns parses the stored string; the two share this format.
 */
using System;
using System.Text;
using AppKit;
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
	public class ColumnConfig
	{
		string	m_sIdentifier;
		int		m_nVisible;
		int		m_nWidth;

		/// <summary>
		/// Fields are taken by position, and fields beyond the third are ignored. A missing or
		/// unparsable field leaves its default: TryParse writes 0 on failure, so "Amount,x,80"
		/// yields a hidden column with width 80. For a null or empty string the identifier stays
		/// null and the column is hidden with width 0.
		/// </summary>
		public ColumnConfig(String sConfigCsv)
		{
			if ((sConfigCsv != null) && (!sConfigCsv.Equals("")))
			{
				String[] vValues = sConfigCsv.Split(',');

				for (int ndx=0; ndx < vValues.Length; ndx++)
				{
					String sValue = vValues[ndx];

					switch (ndx)
					{
					case 0: //identifier
						m_sIdentifier = sValue;
						break;

					case 1:
						int.TryParse(sValue, out m_nVisible);
						break;

					case 2:
						int.TryParse(sValue, out m_nWidth);
						break;
					}
				}
			}
		}

		public ColumnConfig(NSTableColumn aCol)
		{
			m_sIdentifier = aCol.Identifier;
			// The width is truncated to an int, so 120.7 is stored as 120.
			m_nWidth	  = (int)aCol.Width;
			m_nVisible	  = aCol.Hidden ? 0 : 1;
		}

		public static Column GetNewColumn(String sConfigCsv)
		{
			ColumnConfig aConfigCol = new ColumnConfig(sConfigCsv);

			Column aReturn = new Column(aConfigCol.Identifier);
			aReturn.Hidden = !aConfigCol.Visible;
			aReturn.Width = aConfigCol.Width;

			return aReturn;
		}


		public string Identifier
		{
			get { return m_sIdentifier; }
		}

		public bool Visible
		{
			get { return m_nVisible != 0; }
			set { m_nVisible = value ? 1 : 0; }
		}

		public int Width
		{
			get { return m_nWidth; }
			set { m_nWidth = value; }
		}

		public override String ToString()
		{
			StringBuilder aBuilder		= new StringBuilder();

			aBuilder.Append(m_sIdentifier);
			aBuilder.Append(',');
			aBuilder.Append(m_nVisible);
			aBuilder.Append(',');
			aBuilder.Append(m_nWidth);

			return aBuilder.ToString();
		}

		/// <summary>
		/// Three columns give, for example, "Date,1,90|Payee,1,200|Memo,0,150". Identifiers
		/// containing ',' or '|' would break the split when the string is read back.
		/// </summary>
		public static void SaveConfig(String sConfigTableName, NSTableColumn[] aCols)
		{ 
			StringBuilder aAllColumnsText = new StringBuilder();

			foreach (NSTableColumn col in aCols)
			{
				if (aAllColumnsText.Length > 0)
				{
					aAllColumnsText.Append('|');
				}

				ColumnConfig aColConfig = new ColumnConfig(col);
				aAllColumnsText.Append(aColConfig.ToString());
			}

			//TableName will be the primary key for the column config.
			App.Singleton.Settings.SetValue(sConfigTableName, aAllColumnsText.ToString());
		}

		public static Column[] GetConfigColumns(String sConfigTableName)
		{
			String sAllColumnsText = App.Singleton.Settings.GetValue(sConfigTableName);

			if (String.IsNullOrEmpty(sAllColumnsText))
			{
				// An unset key yields an empty array, not null.
				return new Column[] { };
			}

			String[] vIndividualColumnConfigs = sAllColumnsText.Split('|');

			System.Collections.Generic.List<Column> vReturn = new System.Collections.Generic.List<Column>();

			foreach (String sConfig in vIndividualColumnConfigs)
			{
				Column aColumn = GetNewColumn(sConfig);
				vReturn.Add(aColumn);
			}

			return vReturn.ToArray();
		}
	}
}
