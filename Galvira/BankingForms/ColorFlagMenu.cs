using System;
using System.Linq;
using AppKit;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The menu of the flag colours of statement entries; picking one raises <see cref="FlagChanged"/>.
	/// </summary>
	public class ColorFlagMenu : NSMenu
	{
		/// <summary>Raised with the picked flag.</summary>
		public event Action<object, AcctStmtEntryFlag> FlagChanged;

		/// <summary>
		/// Creates the menu with one item per flag.
		/// </summary>
		public ColorFlagMenu() : base(Txt.Get("ColorFlagMenu_Title"))
		{
			foreach (AcctStmtEntryFlag nFlag in Enum.GetValues(typeof(AcctStmtEntryFlag)).Cast<AcctStmtEntryFlag>().Distinct())
			{
				AcctStmtEntryFlag nItemFlag = nFlag;
				NSMenuItem aItem = new NSMenuItem(Txt.Get("ColorFlagMenu_" + nFlag), (s, e) => FlagChanged?.Invoke(this, nItemFlag));
				aItem.Image = FlagColor.GetFlag(nFlag);
				aItem.RepresentedObject = new Foundation.NSNumber((int)nFlag);
				AddItem(aItem);
			}
		}

		/// <summary>
		/// Ticks the flag the selected entries share.
		/// </summary>
		/// <param name="vSelected">The selected entries</param>
		public void RefreshSelection(ModelObjectList vSelected)
		{
			AcctStmtEntryFlag? nShared = null;
			bool fMixed = false;
			foreach (object aObject in ContextMenu.ToArray(vSelected))
			{
				if (aObject is AcctStmtEntry aEntry)
				{
					if (nShared == null) nShared = aEntry.Flag;
					else if (nShared != aEntry.Flag) fMixed = true;
				}
			}
			foreach (NSMenuItem aItem in Items)
			{
				int nValue = (aItem.RepresentedObject as Foundation.NSNumber)?.Int32Value ?? -1;
				aItem.State = (!fMixed && nShared != null && (int)nShared.Value == nValue) ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}
	}
}
