using System;

namespace Galvira.MacBackingShared
{
	/// <summary>A table column's saved layout (ColumnConfig): its identifier, visibility and width.</summary>
	public class Column
	{
		/// <summary>Creates the layout of a column.</summary>
		public Column(String sIdentifier)
		{
			// The identifier is fixed at construction. Hidden and Width can be changed later and
			// start as false and 0.
			Identifier = sIdentifier;
		}

		/// <summary>The column's identifier.</summary>
		public String Identifier { get; private set; }

		/// <summary>True when the column is hidden.</summary>
		public bool Hidden { get; set; }

		/// <summary>The column's width.</summary>
		public nfloat Width { get; set; }
	}
}
