/*
 * Supplies rows to HomeTableView from an ID-to-object dictionary whose enumeration order is the
 * row order. A row index is therefore an entry's position, and every lookup walks the dictionary
 * linearly. For drag and drop, GetPasteboardWriterForRow puts a row index on the pasteboard and
 * ValidateDrop decides whether the drop point is allowed. AcceptDrop then turns the drop into a
 * model move: accounts move through an AcctChoices built from the HomeView's model, and groups
 * through the session model's group list.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    public class HomeTableViewDataSource : NSTableViewDataSource, IDisposable {
        // Members
        HomeView m_aHomeView;
        Dictionary<string,object> m_vModelViewObjects;

        /// <summary>
        /// ValidateDrop asks this object whether an account may be dragged. MoveSource replaces it
        /// before each account move so that positions reflect the current model.
        /// </summary>
        AcctChoices m_vEditingChoices;

        public HomeTableViewDataSource(HomeView aHomeView, Dictionary<string,object> vModelViewObjects) {
            m_aHomeView = aHomeView;
            m_vModelViewObjects = vModelViewObjects;
            m_vEditingChoices = new AcctChoices(m_aHomeView.Model);
        }

        /// <summary>
        /// The data source owns the HomeView and disposes it. Clearing the dictionary also empties
        /// the caller's copy, because it is the same instance unless SetModelViewObjects replaced
        /// it.
        /// </summary>
        public void Dispose() {
            if(m_aHomeView!= null) {
                m_aHomeView.Dispose();
                m_aHomeView = null;
            }
            if(m_vModelViewObjects != null) {
                m_vModelViewObjects.Clear();
                m_vModelViewObjects = null;
            }
            m_vEditingChoices = null;
        }

        /// <summary>
        /// Returns sID's position among the keys, or -1 when sID is blank or absent.
        /// </summary>
        public int FindIndex(string sID) {
            // this is under the assumtion that the order is in balck map order
            if(string.IsNullOrWhiteSpace(sID))
                return -1;
            int n = 0;
            foreach(var aKey in m_vModelViewObjects.Keys) {
                if(aKey == sID)
                    return n;
                n++;
            }
            return -1;
        }

        /// <summary>
        /// The table must be reloaded before selections are read again; until then,
        /// GetSelectedObjects sees differing counts and returns null.
        /// </summary>
        public void SetModelViewObjects(Dictionary<string,object> vModelViewObjects) {
            m_vModelViewObjects = vModelViewObjects;
        }

        public Dictionary<string,object> ModelViewObjects {
            get { return m_vModelViewObjects;}
        }

        // Pasteboard Operations
        public override bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) {
            int nTableRowIndexFrom = (int)GetPastedItems(info,HomeTableView.PASTEID).FirstIndex;
            nint nTableRowIndexTo = row;
            if(nTableRowIndexFrom < row)
                nTableRowIndexTo -=1;
            MoveSource(nTableRowIndexFrom,(int)nTableRowIndexTo);
            return true;
        }

        /// <summary>
        /// The object at the target row decides where the item lands. For an account, the
        /// destination is that object's position within a freshly built AcctChoices.
        /// </summary>
        void MoveSource(int nTableRowIndexFrom, int nTableRowIndexTo) {
            var aFromChoice = (AcctChoice)GetObject(nTableRowIndexFrom);
            var aToChoice= (AcctChoice)GetObject(nTableRowIndexTo);
            if(aFromChoice.ChoiceType == AcctChoiceType.Acct) {
                m_vEditingChoices = new AcctChoices(m_aHomeView.Model);
                int n = m_vEditingChoices.PositionOf(aToChoice);
                _MoveAcct((Acct)aFromChoice, n);
            }
            else {
                _MoveGroup((AcctGroup)aFromChoice,aToChoice);
            }
        }

        /// <summary>
        /// The destination is the target group's position, or the position of a target account's
        /// group. An account without a group leaves nIndexTo at -1, and nothing moves.
        /// </summary>
        void _MoveGroup(AcctGroup aGroupFrom, AcctChoice aAcctChoiceDestination) {
            int nIndexTo = -1;
            if(aAcctChoiceDestination.ChoiceType == AcctChoiceType.Group) {
                nIndexTo = ((AcctGroup)aAcctChoiceDestination).Position;
            }
            if(aAcctChoiceDestination.ChoiceType == AcctChoiceType.Acct) {
                var aGroupTo = ((Acct)aAcctChoiceDestination).Group;
                nIndexTo = aGroupTo != null ? aGroupTo.Position :  nIndexTo;
            }
            if(nIndexTo > -1) {
                ModelSession.Singleton.Model.Groups.MoveGroup(aGroupFrom,nIndexTo);
            }
        }

        void _MoveAcct(Acct aAcct, int nToPosition) {
            m_vEditingChoices.MoveAcctChoice(aAcct,nToPosition);
        }

        public override INSPasteboardWriting GetPasteboardWriterForRow(NSTableView tableView, nint row) {
            var aItem = new NSPasteboardItem();
            // The row index, as text, is the whole drag payload; GetPastedItems parses it back.
            aItem.SetStringForType(row.ToString(), HomeTableView.PASTEID);
            return aItem;
        }

        public override NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) {
            if(dropOperation != NSTableViewDropOperation.Above)
                return NSDragOperation.None;

            int nTableRowIndexFrom = (int)GetPastedItems(info,HomeTableView.PASTEID).FirstIndex;
            nint nTableRowIndexTo = row;
            if(nTableRowIndexFrom < row)
                nTableRowIndexTo -=1;
            // Dropping just above or just below the source maps back to the source index and is
            // refused: from row 3, row 3 gives 3, and row 4 gives 4 − 1 = 3.
            if(nTableRowIndexFrom == (int)nTableRowIndexTo)
                return NSDragOperation.None;
            var aToChoice= ModelViewObjects.Values.ElementAt((int)nTableRowIndexTo);

            if(aToChoice is AllAccts)
                return NSDragOperation.None;
            if(aToChoice is not AcctChoice)
                return NSDragOperation.None;

            var aFromChoice = ModelViewObjects.Values.ElementAt(nTableRowIndexFrom);
            if(aFromChoice is not Acct and not AcctGroup)
                return NSDragOperation.None;

            if(aFromChoice is AcctGroup) {
                if(!_CanMoveGroup(nTableRowIndexFrom,(int)nTableRowIndexTo)  )
                    return NSDragOperation.None;
            }
            else if(aFromChoice is Acct) {
                var aChoice = (AcctChoice)aFromChoice;
                if(!m_vEditingChoices.CanDragAcctChoice(aChoice))
                    return NSDragOperation.None;
            }

            return NSDragOperation.Move;
        }

        /// <summary>
        /// Moving up onto any group is allowed, while moving up onto an account is refused. Moving
        /// down onto an expanded group that has accounts is refused, since the drop would fall
        /// among those accounts. Moving down onto an account passes only if that account belongs to
        /// a different group and is that group's last account.
        /// </summary>
        bool _CanMoveGroup(int nTableRowIndexFrom, int nTableRowIndexTo) {
            if(nTableRowIndexFrom ==  nTableRowIndexTo)
                return false;
            bool fGoingUp = nTableRowIndexTo < nTableRowIndexFrom;
            var aGroupMoving = (AcctChoice)ModelViewObjects.Values.ElementAt(nTableRowIndexFrom);
            var aDestination = (AcctChoice)ModelViewObjects.Values.ElementAt(nTableRowIndexTo);
            //stop at acct
            if(aGroupMoving.ChoiceType != AcctChoiceType.Group)
                return false;
            if(aDestination == aGroupMoving)
                return false;

            if(aDestination.ChoiceType == AcctChoiceType.Group){
                var aDestinationGroup = (AcctGroup)aDestination;
                var vAccts = aDestinationGroup.GetAccts();
                if(!fGoingUp && vAccts.Length > 0 && !aDestinationGroup.IsCollapsed)
                    return false;
            }
            if(aDestination.ChoiceType == AcctChoiceType.Acct){
                if(fGoingUp)
                    return false;
                var aDestinationAcct = (Acct)aDestination;
                var aDestinationAcctGroup = aDestinationAcct.Group;
                if(aDestinationAcctGroup == null)
                    return false;
                if(aDestinationAcctGroup == aGroupMoving)
                    return false;
                var vAccts = aDestinationAcctGroup.GetAccts();
                if(vAccts.Length > 0) {
                    var aLastElement = vAccts[vAccts.Length-1];
                    if(aLastElement != aDestinationAcct)
                        return false;
                }
            }

            return true;
        }

        public NSIndexSet GetPastedItems(INSDraggingInfo info, string sName) {
            var aItems = new NSMutableIndexSet();
            NSPasteboardItem[] vPasteboardItems = info.DraggingPasteboard.PasteboardItems;
            if(vPasteboardItems.Length < 1)
                return aItems;
            foreach(var aPasteboardItem in vPasteboardItems) {
                int n;
                // Items without a parseable index under sName are skipped, so a foreign drag gives
                // an empty set.
                if(int.TryParse(aPasteboardItem.GetStringForType(sName),out n))
                    aItems.Add((nuint)n);
            }
            return aItems;
        }

        public override nint GetRowCount(NSTableView tableView) {
            return m_vModelViewObjects.Count;
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) {
            return NSObject.FromObject( GetObject((int)row));
        }

        /// <summary>
        /// ElementAt walks the dictionary, so each call is linear in the row count, and a row out
        /// of range throws.
        /// </summary>
        public object GetObject(int row) {
            return m_vModelViewObjects.Values.ElementAt(row);
        }

        /// <summary>
        /// Array.IndexOf compares with Equals and gives -1 when the object is absent; SelectObjects
        /// skips that value.
        /// </summary>
        public int GetRow(object aObject) {
            var aArray = m_vModelViewObjects.Values.ToArray();
            return Array.IndexOf(aArray, aObject);
        }

        public string GetID(int row) {
            return m_vModelViewObjects.Keys.ElementAt(row);

        }
    }
}
