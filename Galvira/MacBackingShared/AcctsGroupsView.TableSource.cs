/*
 * Keeps an AcctChoices snapshot of the current model's rows, serves it to the table by index, and
 * carries out reordering. A drag writes the source row index to the pasteboard. ValidateDrop and
 * AcceptDrop read it back and shift the target row when dragging downwards. MoveSource then moves
 * an account within the choices, or a group within the model's groups. The snapshot does not
 * follow model changes by itself, so ReloadSource must run before the table reloads, or row
 * indexes would point at stale items.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;

using Galvira.EBICS.Core;
using Galvira.FinModel;
using System.Linq;

namespace Galvira.MacBackingShared
{
	public partial class AcctsGroupsView
	{
		// SRC
		public class TableSource : NSTableViewDataSource
		{
			/// <summary>
			/// Replaced as a whole by ReloadSource; every row index used by the table and the view
			/// refers to it.
			/// </summary>
			private AcctChoices m_vAcctChoices;

			public TableSource()
			{
				ReloadSource();
			}

			/// NSPasteboard and Drag and Drop
			// Our drop handler
			public override bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				// Only the first dragged row is used. The drop lands above the given row, so when
				// moving down the target is one less once the source row is taken out: dragging
				// row 2 above row 5 targets row 4.
				int nTableRowIndexFrom = (int)GetPastedItems(info, "Galvira.AccountsTable").FirstIndex;
				nint nTableRowIndexTo = row;
				if (nTableRowIndexFrom < row)
					nTableRowIndexTo -= 1;
				MoveSource(nTableRowIndexFrom, (int)nTableRowIndexTo);

				ReloadSource();
				tableView.ReloadData();

				return true;
			}

			// Start a Drag from the table
			public override INSPasteboardWriting GetPasteboardWriterForRow(NSTableView tableView, nint row)
			{
				NSPasteboardItem item = new NSPasteboardItem();
				// The same string as AccountTable.PASTEID, the type the table registers for drops.
				item.SetStringForType(row.ToString(), @"Galvira.AccountsTable");
				return item;
			}

			public void ReloadSource()
			{
				m_vAcctChoices = new AcctChoices(ModelSession.Singleton.Model);
			}

			public int RowForAcctChoice(AcctChoice aChoice)
			{
				return m_vAcctChoices.PositionOf(aChoice);
			}

			public AcctGroup GetPreviousGroup(AcctGroup aGroup, out int nGroupIndex)
			{
				// Scans upwards from the group's row and returns null with index -1 when no group
				// comes before it.
				for (int i = RowForAcctChoice(aGroup) - 1; i >= 0; i--)
				{
					var aAcctChoice = m_vAcctChoices.GetAcctChoice(i);
					if (aAcctChoice.ChoiceType == AcctChoiceType.Group)
					{
						nGroupIndex = i;
						return (AcctGroup)aAcctChoice;
					}
				}
				nGroupIndex = -1;
				return null;
			}

			public AcctGroup GetNextGroup(AcctGroup aGroup, out int nGroupIndex)
			{
				// Scans downwards and returns null with index -1 when no group follows.
				for (int i = RowForAcctChoice(aGroup) + 1; i < m_vAcctChoices.Count; i++)
				{
					var aAcctChoice = m_vAcctChoices.GetAcctChoice(i);
					if (aAcctChoice.ChoiceType == AcctChoiceType.Group)
					{
						nGroupIndex = i;
						return (AcctGroup)aAcctChoice;
					}
				}
				nGroupIndex = -1;
				return null;
			}

			public void MoveSource(int nTableRowIndexFrom, int nTableRowIndexTo)
			{
				// Choices of any other type are left where they are.
				var aAcctChoice = m_vAcctChoices.GetAcctChoice(nTableRowIndexFrom);

				// move account - GroupOID changes automatically
				if (aAcctChoice.ChoiceType == AcctChoiceType.Account)
				{
					_MoveAcct((Acct)aAcctChoice, nTableRowIndexTo);
				}
				if (aAcctChoice.ChoiceType == AcctChoiceType.Group)
				{
					_MoveGroup((AcctGroup)aAcctChoice, nTableRowIndexTo);
				}
			}

			// move ELEM retaining group
			private void _MoveGroup(AcctGroup aGroupFrom, int nToPosition)
			{
				// move right to this group on top, below or into group
				var aChoiceAt = m_vAcctChoices.GetAcctChoice(nToPosition);
				// The destination row decides the group position. A group row gives its own
				// Position, and an account in a group gives that group's Position. An ungrouped
				// account leaves -1, so nothing moves.
				int nTargetGroupIndex = -1;
				if (aChoiceAt.ChoiceType == AcctChoiceType.Group)
				{
					nTargetGroupIndex = ((AcctGroup)aChoiceAt).Position;
				}
				if (aChoiceAt.ChoiceType == AcctChoiceType.Account)
				{
					var aGroupTo = ((Acct)aChoiceAt).Group;
					nTargetGroupIndex = (aGroupTo != null) ? aGroupTo.Position : nTargetGroupIndex;
				}
				if (nTargetGroupIndex > -1)
				{
					ModelSession.Singleton.Model.Groups.MoveGroup(aGroupFrom, nTargetGroupIndex);
				}
			}

			private void _MoveAcct(Acct aAcct, int nToPosition )
			{
				// move right to this group on top or below or into group
				m_vAcctChoices.MoveAcctChoice(aAcct, nToPosition);
			}

			/// <summary>
			/// Rules for dropping a group: the source must be a group and must differ from the
			/// target. Moving down onto a group is allowed only if that group has no accounts. An
			/// account target is allowed only when moving down, and only if it is the last of
			/// another group's sorted accounts: with three accounts in the next group, only the
			/// third is a valid drop point.
			/// </summary>
			private bool _CanMoveGroup(int nTableRowIndexFrom, int nTableRowIndexTo)
			{
				if (nTableRowIndexFrom == nTableRowIndexTo)
				{
					return false;
				}

				bool fUp = nTableRowIndexTo < nTableRowIndexFrom;

				var aAcctChoiceFrom = m_vAcctChoices.GetAcctChoice(nTableRowIndexFrom);
				var aAcctChoiceTo = m_vAcctChoices.GetAcctChoice(nTableRowIndexTo);

				// MOVE GROUP
				if (aAcctChoiceFrom.ChoiceType != AcctChoiceType.Group)
				{
					return false;
				}
				if (aAcctChoiceTo == aAcctChoiceFrom)
				{
					return false;
				}


				if (aAcctChoiceTo.ChoiceType == AcctChoiceType.Group)
				{
					// must be last
					var aGroupTo = (AcctGroup)aAcctChoiceTo;
					Acct[] vacctsgroup = _GetAllAccts(aGroupTo);
					if (!fUp && vacctsgroup.Length > 0)
						return false;
				}

				//MOVE ACCT
				if (aAcctChoiceTo.ChoiceType == AcctChoiceType.Account)
				{
					if (fUp) {
						return false;
					}
					var aAcct = (Acct)aAcctChoiceTo;
					var aGroup = aAcct.Group;
					if (aGroup == null || aGroup == aAcctChoiceFrom)
					{
						return false;
					}
					var vAccts = _GetAllAccts(aGroup);
					var nIndex = Array.IndexOf(vAccts, aAcct);
					if (nIndex != (vAccts.Length - 1))
					{
						return false;
					}
				}

				return true;
			}

			private Acct[] _GetAllAccts(AcctGroup aGroup)
			{
				var vRet = new List<Acct>();
				if (aGroup == null)
				{
					return vRet.ToArray();
				}
				// Accounts are matched by GroupOID and sorted by their own ordering, which fixes
				// which account _CanMoveGroup treats as last.
				var vAll = aGroup.Model.Accts.GetAccts(AcctTypes.All, true, true);
				foreach (var acct in vAll)
				{
					if (acct.GroupOID == aGroup.OID)
					{
						vRet.Add(acct);
					}
				}
				vRet.Sort();
				return vRet.ToArray();
			}

			// Validate Drop handler
			public override NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				// only between rows
				if (dropOperation != NSTableViewDropOperation.Above)
					return NSDragOperation.None;

				// If previous row then alter row, as if I'm switching up
				int nTableRowIndexFrom = (int)GetPastedItems(info, "Galvira.AccountsTable").FirstIndex;
				// Uses the same downward adjustment as AcceptDrop, so validation checks the row
				// the move would actually use.
				nint nTableRowIndexTo = row;
				if (nTableRowIndexFrom < row)
					nTableRowIndexTo -= 1;

				var aAcctChoiceTo = m_vAcctChoices.GetAcctChoice((int)nTableRowIndexTo);
				// Rejects the drop when there is no choice at the adjusted row.
				if (aAcctChoiceTo == null && ! (aAcctChoiceTo is AllAccts))
				{
					return NSDragOperation.None;
				}

				var aAcctChoiceFrom = m_vAcctChoices.GetAcctChoice(nTableRowIndexFrom);
				// FROM must be acct or group
				if (aAcctChoiceFrom.ChoiceType != AcctChoiceType.Account && aAcctChoiceFrom.ChoiceType != AcctChoiceType.Group)
				{
					return NSDragOperation.None;
				}

				// verify can be placed
				if (aAcctChoiceFrom.ChoiceType == AcctChoiceType.Group)
				{
					// Groups must pass _CanMoveGroup; accounts get no further check here.
					if (! _CanMoveGroup(nTableRowIndexFrom, (int)nTableRowIndexTo))
					{
						return NSDragOperation.None;
					}
				}

				// Dropping a row back onto its own position is refused.
				if (nTableRowIndexFrom == nTableRowIndexTo)
					return NSDragOperation.None;

				// Tell the sender what we would like to do - Move in this case, not copy not delete
				return NSDragOperation.Move;
			}

			public NSIndexSet GetPastedItems(INSDraggingInfo info, string sName)
			{
				var indexes = new NSMutableIndexSet();
				// index our pasteboard
				NSPasteboardItem[] items = info.DraggingPasteboard.PasteboardItems;
				if (items.Length == 0)
					return indexes;

				foreach (var item in items)
				{
					// Get our PasteboardString, make sure that the String is correct and that this is a TableRowIndex
					string pasteString = item.GetStringForType(sName);
					// Items with no integer string for this type are skipped.
					if (int.TryParse(pasteString, out int nIndex))
					{
						indexes.Add((nuint)nIndex);
					}
				}
				return indexes;
			}

			// Mandatory Protocol
			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Cell views come from the delegate; this only wraps the choice for the protocol.
				return NSObject.FromObject(m_vAcctChoices.GetAcctChoice((int)row));
			}

			public AcctChoice GetAcctChoice(int row)
			{
				return m_vAcctChoices.GetAcctChoice(row);
			}

			// Mandatory Protocol
			public override nint GetRowCount(NSTableView tableView)
			{
				// Reports zero rows before the snapshot exists.
				if (m_vAcctChoices == null)
					return 0;
				return m_vAcctChoices.Count;
			}
		}
	}
}
