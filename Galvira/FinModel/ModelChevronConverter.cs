using System;

namespace Galvira.FinModel
{
	/// <summary>The icon and tooltip of a row's chevron.</summary>
	public static class ModelChevronConverter
	{
		/// <summary>The chevron's tooltip.</summary>
		public static string GetToolTip(ModelChevronType nType)
		{
			return (nType == ModelChevronType.None) ? null : Txt.Get("ModelChevronType_" + nType.ToString());
		}


		/// <summary>The chevron's icon name.</summary>
		public static string GetIconName(ModelChevronType nType)
		{
			switch (nType)
			{
				case ModelChevronType.MasterExpanded: return "ChevronDown";
				case ModelChevronType.MasterCollapsed: // drop-thru
				case ModelChevronType.MasterExpandUnknown: return "ChevronRight";
				case ModelChevronType.TransferSide: return "Transfer";
			}
			return null;
		}
	}
}
