using System;
using System.Collections.Generic;
using System.Text;

namespace Galvira.Swift
{
	/// <summary>
	/// A payment's text in SWIFT lines: at most <see cref="MAXLINES"/> lines of <see cref="LINELENGTH"/> characters
	/// (a SEPA purpose holds 140 characters).
	/// </summary>
	public class SwiftTextLines
	{
		/// <summary>The characters of a line.</summary>
		public const int LINELENGTH = 35;
		/// <summary>The lines of a text.</summary>
		public const int MAXLINES = 4;

		private readonly string[] m_vLines;


		/// <summary>Splits a text into lines (at its line breaks, then every <see cref="LINELENGTH"/> characters); the rest is cut off.</summary>
		/// <param name="sText">The text (null: none)</param>
		public SwiftTextLines(string sText)
		{
			List<string> vLines = new List<string>();
			foreach (string sPart in (sText ?? String.Empty).Replace("\r\n", "\n").Split('\n'))
			{
				string sRest = sPart.Trim();
				while (sRest.Length > LINELENGTH)
				{
					vLines.Add(sRest.Substring(0, LINELENGTH));
					sRest = sRest.Substring(LINELENGTH);
				}
				if (sRest.Length > 0)
				{
					vLines.Add(sRest);
				}
			}
			m_vLines = vLines.GetRange(0, Math.Min(vLines.Count, MAXLINES)).ToArray();
		}


		/// <summary>The lines.</summary>
		public string[] Lines
		{
			get { return (string[])m_vLines.Clone(); }
		}


		/// <summary>The lines joined by spaces.</summary>
		public override string ToString()
		{
			return String.Join(" ", m_vLines);
		}
	}
}
