/*
 * Wraps a ShinyButton as the view of a toolbar item, titled with the name, with the description as
 * tool tip, an optional template icon and an optional key equivalent. Whenever the item is
 * validated or its Enabled flag is set, _UpdateButton copies that flag onto the button. If a
 * highlight color was given, the enabled button is painted in that color with branding text tint,
 * and the disabled button goes back to a clear background with secondary text tint.
 */
using System;
using System.Runtime.InteropServices;
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.MacBackingShared;

public class ToolBarCommandButton : NSToolbarItem {

	#region Members
	/// <summary>
	/// Fixed size of the button frame, also used as the item's minimum size and restored on each
	/// highlight update.
	/// </summary>
	NFloat TOOLBARBUTTONWIDTH = 40;
	NFloat TOOLBARBUTTONHEIGHT = 40;

	ShinyButton m_aButton;
	NSColor m_aEnabledHighlightColor;
	#endregion

	#region Lifecycle

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="sIdentifier"></param>
	/// <param name="sName"></param>
	/// <param name="sDescription"></param>
	/// <param name="sIconName"></param>
	/// <param name="sKey"></param>
	/// <param name="aEnabledHighlightColor"></param>
	public ToolBarCommandButton(String sIdentifier, String sName, String sDescription, String sIconName, String sKey = null, NSColor aEnabledHighlightColor = null)
		: base(sIdentifier) {

		// setup state
		m_aEnabledHighlightColor = aEnabledHighlightColor;
		// Null name and description become empty, so title, label, palette label and tool tip are
		// never set to null.
		sName = sName ?? String.Empty;
		sDescription = sDescription ?? String.Empty;

		// Create view for menu item with labeled image
		m_aButton = new ShinyButton(new CGRect(0, 0, TOOLBARBUTTONWIDTH, TOOLBARBUTTONHEIGHT));

		// Style the button (for the toolbar)
		m_aButton.Title = sName;
		m_aButton.Tint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
		m_aButton.OnTint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
		m_aButton.ToolTip = sDescription;
		m_aButton.BorderColor = NSColor.Clear; // override the theme

		// With an icon name the button shows only its template image; the title is still set and
		// also used as the item label.
		if (string.IsNullOrEmpty(sIconName) == false) {
			// icon
			m_aButton.ImagePosition = NSCellImagePosition.ImageOnly;
			NSImage aHomeOff = FormIconsSourceCollection.Singleton.GetTemplate(sIconName);
			m_aButton.Image = aHomeOff;
		}

		if (string.IsNullOrEmpty(sKey) == false) {
			m_aButton.KeyEquivalent = sKey;
		}

		// Configure Toolbar Item itself
		View = m_aButton;
		this.Label = sName ?? String.Empty;
		this.PaletteLabel = sName;
		this.MinSize = new CGSize(width: TOOLBARBUTTONWIDTH, height: TOOLBARBUTTONHEIGHT);
	}
	/// <inheritdoc/>
	public override void Validate() {
		// Runs after base validation so the button matches the item's Enabled state as validation
		// left it.
		base.Validate();

		_UpdateButton();
	}

	#endregion

	#region public methods
	/// <inheritdoc/>
	public override bool Enabled {
		get {
			return base.Enabled;
		}

		set {
			base.Enabled = value;

			_UpdateButton();
		}
	}
	/// <summary>
	/// Without a highlight color only the enabled flag is copied, and colors and size stay as the
	/// constructor set them.
	/// </summary>
	private void _UpdateButton() {
		// Enable/dissable underlying NSButton
		m_aButton.Enabled = Enabled;

		// Style the button (for the toolbar)
		if (m_aEnabledHighlightColor != null) {
			if (m_aButton.Enabled) {
				m_aButton.BackgroundColor = m_aEnabledHighlightColor;
				m_aButton.Tint = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingText;
				m_aButton.OnTint = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingText;
			} else {
				m_aButton.BackgroundColor = NSColor.Clear;
				m_aButton.Tint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
				m_aButton.OnTint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
			}

			// Restores the fixed frame size and requests a redraw so the color change appears at
			// once.
			View.SetFrameSize(new CGSize(TOOLBARBUTTONWIDTH, TOOLBARBUTTONHEIGHT));
			m_aButton.NeedsToDraw(m_aButton.Frame);
			m_aButton.SetNeedsDisplay();
		}
	}
}
#endregion
