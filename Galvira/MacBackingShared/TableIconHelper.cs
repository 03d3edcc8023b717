using System;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	/// <summary>The icon columns of the model tables ("Icon", "CountryIcon"): the same as TableCellHelpers' icons.</summary>
	public static class TableIconHelper
	{
		/// <summary>True when the column shows an icon.</summary>
		public static bool IsIcon(string sIdentifer)
		{
			// Forwards to TableCellHelpers, so both accept exactly the same identifiers.
			return TableCellHelpers.IsIcon(sIdentifer);
		}

		/// <summary>The icon of the object in the column.</summary>
		public static Object GetIcon(string sIdentifer, ModelObject aModelObject)
		{
			return TableCellHelpers.GetIcon(sIdentifer, aModelObject);
		}
	}
}
