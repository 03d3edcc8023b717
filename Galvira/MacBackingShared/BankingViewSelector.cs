/*
 * Shows the toolbar commands of a MenuView as segments of a segmented control, and runs the
 * command behind the selected segment. The constructor fills the segments from the MenuView, sizes
 * the frame to their combined width at the given height, and then subscribes the click handler.
 * m_vAvailableCommands holds the commands in segment order, so a segment index is also an index
 * into that list; _AddSegment and _ClearSegments keep the two in step. Refresh rebuilds both from
 * the MenuView and reselects the previously selected command if it is still present.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared;

/// <summary>
/// BankingViewSelector
/// </summary>
public class BankingViewSelector : ShinySegmentedControl {

	#region Members
	/// <summary>
	/// Width of every segment added by _AddSegment.
	/// </summary>
	const Single TOOLBARBUTTONWIDTH = 42;
	private MenuView m_aMenuView = null;
	/// <summary>
	/// Starts at the segment width but is always replaced by the constructor's nHeight before any
	/// segment is added.
	/// </summary>
	NFloat m_nToolBarHeight = TOOLBARBUTTONWIDTH;
	/// <summary>
	/// Commands in the same order as the segments, so index i here is the command of segment i.
	/// </summary>
	private List<CommandInfo> m_vAvailableCommands = new();
	#endregion

	#region Lifecycle
	/// <param name="aMenuView"></param>
	/// <param name="nHeight"></param>
	public BankingViewSelector(MenuView aMenuView, NFloat nHeight) {
		m_aMenuView = aMenuView;
		m_nToolBarHeight = nHeight;

		this.BackgroundColor = NSColor.Clear;
		this.BorderColor = NSColor.Clear;

		_AddSegments();

		// Uses the same size request as FittingSize and IntrinsicContentSize, so the frame width
		// matches what they report; the height is taken from nHeight instead.
		CGSize aSize = SizeThatFits(new CGSize(-1, -1));
		SetFrameSize(new CGSize(aSize.Width, nHeight)); // need to set this way so anchors width appropriately
		// Each selection change reaches _ToolBarSegmentClick, which executes the command of the
		// selected segment.
		SelectedChange += _ToolBarSegmentClick;
	}
	private void _AddSegments() {
		foreach (CommandInfo aCommandInfo in m_aMenuView.GetToolBarCommands()) {
			_AddSegment(aCommandInfo);
		}
	}
	private void _ClearSegments() {
		m_vAvailableCommands.Clear();
		ClearSections();
	}
	/// <summary>
	/// Update based on associated MenuView
	/// </summary>
	public void Refresh() {
		// Save current selection
		Int32 fDesiredSelection = base.SelectedSegment;
		// A selection outside the list, such as -1 for none, gives null, so the reselection below
		// finds nothing.
		CommandInfo aPreviousSelectedCommand = (fDesiredSelection >= 0) && (fDesiredSelection < m_vAvailableCommands.Count) ? m_vAvailableCommands[fDesiredSelection] : null;

		// Refresh Content
		_ClearSegments();
		// The MenuView may now return different commands or a different order, so the old index
		// cannot be reused; the command itself is looked up again.
		_AddSegments();

		// Attempt to only select
		Int32 fUpdatedSelection = m_vAvailableCommands.IndexOf(aPreviousSelectedCommand);
		// IndexOf gives -1 when the previous command is gone or was null, and SetSelection then
		// clears the selection; false is passed so the reselection is not reported as a change.
		SetSelection(false, fUpdatedSelection);

		Layout();
	}
	#endregion

	#region NSView Method Overrides
	/// <inheritdoc/>
	public override CGSize FittingSize {
		get {
			return this.SizeThatFits(new CGSize(-1, -1));
		}
	}
	/// <inheritdoc/>
	public override CGSize IntrinsicContentSize {
		get {
			return this.SizeThatFits(new CGSize(-1, -1));
		}
	}
	#endregion

	#region App UI Interactions
	/// <summary>
	/// Matches the view's display name against command names; with several matches the last one
	/// wins because the loop never stops early, and with none the selection is cleared.
	/// </summary>
	internal void SetViewSegmentControl(ViewID eMainViewType, bool fFireEventChange = true) {
		Int32 fSelectedSegment = -1;
		String sViewDispayName = ViewName.GetViewDisplayName(eMainViewType);
		for (int i = 0; i < m_vAvailableCommands.Count; i++) {
			if (m_vAvailableCommands[i].Name == sViewDispayName) {
				fSelectedSegment = i;
			}
		}

		SetSelection(fFireEventChange, fSelectedSegment);
	}
	/// <summary>
	/// A negative position clears the current segment and shows the unselected tool tip; any other
	/// position must be below the command count and puts that command's name into the tool tip.
	/// </summary>
	void SetSelection(bool fFireEventChange, Int32 fPostion) {
		if (fPostion < 0) {
			ToolTip = Txt.Get("BankingMainWindowController_ToolBar_SegmentTitleUNSelected");
			SetSelected(false, SelectedSegment, fFireEventChange);
			return;
		}

		CommandInfo aCommandInfo = m_vAvailableCommands[fPostion];
		ToolTip = Txt.Format("BankingMainWindowController_ToolBar_SegmentTitleSelected", aCommandInfo.Name);
		SetSelected(true, fPostion, fFireEventChange);
	}
	#endregion

	#region Privates
	/// <summary>
	/// Adds the segment and records its command in the same step, so the new segment's index equals
	/// the command's index in the list.
	/// </summary>
	void _AddSegment(CommandInfo aCommandInfo) {
		String sLabel = aCommandInfo.Name;
		NSImage aIconDisabled = FinModelImages.GetToolImage(FormIconsSourceCollection.Singleton, aCommandInfo.IconName);
		AddSegment(sLabel, sLabel, aIconDisabled, new CGSize(TOOLBARBUTTONWIDTH, m_nToolBarHeight));
		m_vAvailableCommands.Add(aCommandInfo);
	}
	private void _ToolBarSegmentClick(object obj, EventArgs args) {
		// Determine which command has been clicked
		nint fSegment = this.SelectedSegment;
		// Ignores -1 and indexes past the list; a command that is not a CommandMain is not
		// executed.
		if ((m_vAvailableCommands.Count > fSegment) && (fSegment > -1)) {

			// Execute command
			CommandMain aMainCommand = m_vAvailableCommands[(Int32)fSegment] as CommandMain;
			if (aMainCommand != null) {
				aMainCommand.Execute();
			}
		}
	}
	#endregion
}
