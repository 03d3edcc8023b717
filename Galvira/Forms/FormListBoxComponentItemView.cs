/*
 * Custom-drawn list box row showing an optional checkbox, an optional image, a primary and a
 * secondary text line, and a right-aligned value. SetItem caches the item's texts, with nulls
 * turned into empty strings, together with the image. Layout places the checkbox when
 * multi-selection is on, and DrawRect paints everything else left to right in unflipped
 * coordinates, where y grows upward. GetSizeForItem gives the row height for an item, and
 * CheckedChanged relays checkbox clicks.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.Forms {
	// ItemView that is placed into a ListBox row
	// ---------------------------------------------------------------------------
	public class FormListBoxComponentItemView : NSView {

		public const int HMARGIN= 8;
		public const int VMARGIN= 1;
		public const int PADDING= 4;
		public const int TITLEHEIGHT= 18;
		public const int SUBTITLEHEIGHT= 14;
		/// <summary>
		/// Width reserved for the checkbox in Layout; DrawRect uses the checkbox's actual frame
		/// width instead.
		/// </summary>
		public const int CheckBox= 44;

		public new event EventHandler CheckedChanged;

		// CONSTRUCTION
		// ---------------------------------------------------------------------------
		public FormListBoxComponentItemView(CGSize aSize) : base(new CGRect(CGPoint.Empty, aSize)) {

			// set up font
			m_aFont= AppThemeColor.Singleton.GetFont(AppBase.AppThemeFonts.NormalRegular);

			// set up checkbox
			m_aCheckBox= new NSButton();
			// A switch button with an empty title shows a bare checkbox, which stays hidden until
			// HasMultiSelection is turned on.
			m_aCheckBox.SetButtonType(global::AppKit.NSButtonType.Switch);
			m_aCheckBox.Title= string.Empty;
			m_aCheckBox.Hidden= true;
			m_aCheckBox.Activated+= CheckBox_Activated;
			AddSubview(m_aCheckBox);
		}

		// COMPONENT EVENTS
		// ---------------------------------------------------------------------------
		private void CheckBox_Activated(object sender, EventArgs e) {
			// Raised from the button's Activated action, so assigning Checked in code does not go
			// through this handler.
			CheckedChanged?.Invoke(this,EventArgs.Empty);
		}

		// INTERNAL
		// ---------------------------------------------------------------------------
		internal void SetItem(IFormSelectorItem aItem, NSImage aImage) {
			m_aItem= aItem;
			// aItem is dereferenced here, so it must be non-null.
			var sPrimary= aItem.PrimaryText ?? string.Empty;
			var sSecondary= aItem.SecondaryText ?? string.Empty;
			var sValue= aItem.ValueText ?? string.Empty;
			m_aImage= aImage;
			m_sPrimary= sPrimary;
			m_sSecondary= sSecondary;
			m_sValue= sValue;

			// set up accessibility
			AccessibilityLabel= m_sPrimary + " " + m_sSecondary + " " + sValue;
		}

		public override bool IsFlipped {
			get { return false; }
		}

		public bool HasMultiSelection {
			get { return fMultiSelection; }
			set {
				fMultiSelection= value;
				m_aCheckBox.Hidden= !fMultiSelection;
				// Layout is called directly so the checkbox is placed or hidden at once.
				Layout();
			}
		}

		public bool Checked {
			get { return m_aCheckBox.State == NSCellStateValue.On; }
			set { m_aCheckBox.State= value ? NSCellStateValue.On : NSCellStateValue.Off; }
		}

		public IFormSelectorItem Item {
			get { return m_aItem; }
		}
		
		public override void Layout() {
			nfloat nLeft= HMARGIN;
			var nRight= Bounds.Width - HMARGIN * 2;
			if (fMultiSelection) {
				m_aCheckBox.SizeToFit();
				// The checkbox is placed at the left margin and centred vertically in the row.
				m_aCheckBox.Frame= new CGRect(
					nLeft,
					(Frame.Height - m_aCheckBox.Frame.Height)/2,
					m_aCheckBox.Frame.Width,
					m_aCheckBox.Frame.Height
				);
				nLeft+= CheckBox + HMARGIN;
			}
			base.Layout ();
		}

		public override void DrawRect(CGRect dirtyRect) {
			nfloat nLeft= HMARGIN;
			var nRight= Bounds.Width - HMARGIN * 2;

			if (fMultiSelection) {
				// Moves the drawing start past the checkbox's real width plus one margin.
				nLeft+= m_aCheckBox.Frame.Width + HMARGIN;
			}


			// draw image
			if (m_aImage != null) {
				// The image is drawn at full size and centred vertically; for example, a 32-point
				// image in a 40-point row starts at y = 4.
				m_aImage.Draw(
					new CGRect(
						nLeft,
						(Frame.Height - m_aImage.Size.Height) / 2,
						m_aImage.Size.Width,
						m_aImage.Size.Height
					),
					new CGRect(
						0,
						0,
						m_aImage.Size.Width, 
						m_aImage.Size.Height
					),
					NSCompositingOperation.SourceOver,
					1
				);
				nLeft+= m_aImage.Size.Width + PADDING;
				nRight-= m_aImage.Size.Width + PADDING;
			}
			
			// value
			if (string.IsNullOrWhiteSpace(m_sValue)==false) {
				var aValueDim= _FittedString(m_sValue, m_aFont);
				nRight-= aValueDim.Size.Width - 4;
				// The value is right-aligned with HMARGIN to spare and centred vertically.
				_DrawString(m_sValue ?? string.Empty, m_aFont, AppThemeColor.Singleton.ShinyColorTextPrimary, 
					new CGRect(
						Frame.Width - HMARGIN - aValueDim.Width,
						(Frame.Height - aValueDim.Height) / 2,
						aValueDim.Width,
						aValueDim.Height
					));
			}


			// title lines
			nfloat nY= 0;
			// Two lines need 18 + 4 + 14 = 36 points. In a 44-point row, nY = 44 - (44 - 36) / 2 =
			// 40, so the primary line spans 22 to 40 and the secondary spans 4 to 18. A single
			// line gives nY = 44 - 13 = 31.
			nfloat nHeight= string.IsNullOrWhiteSpace(m_sSecondary) ? TITLEHEIGHT : TITLEHEIGHT + PADDING + SUBTITLEHEIGHT;
			nY= Frame.Height - (Frame.Height - nHeight) / 2;						

			// primary
			_DrawString(m_sPrimary, m_aFont, AppThemeColor.Singleton.ShinyColorTextPrimary, new CGRect(nLeft,nY - TITLEHEIGHT,nRight,TITLEHEIGHT ));

			// secondary
			if (string.IsNullOrWhiteSpace(m_sSecondary)==false) {
				_DrawString(m_sSecondary ?? string.Empty, m_aFont, AppThemeColor.Singleton.ShinyColorTextSecondary, new CGRect(nLeft,nY - TITLEHEIGHT - PADDING - SUBTITLEHEIGHT,nRight,SUBTITLEHEIGHT));
			}

			base.DrawRect(dirtyRect);
		}
		
		//=================================================================================================
		// Private Methods
		//-------------------------------------------------------------------------------------------------

		private CGRect _DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect) {

			NSDictionary aAttributes= NSDictionary.FromObjectsAndKeys(
				new NSObject[] {
					aFont,
					aColor
				},
				new NSObject[] {
					NSStringAttributeKey.Font,
					NSStringAttributeKey.ForegroundColor
				});
			NSString aString= new NSString(sMessage);
			// The 9999 bound lets the text measure at its natural size, and the drawn rect takes
			// that measured size, so aRect only supplies the origin and nothing is clipped to its
			// width.
			CGRect aDim= aString.BoundingRectWithSize(new CGSize(9999,9999),NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
			CGRect aFinalRect= new CGRect(aRect.Location.X,aRect.Location.Y,aDim.Size.Width,aDim.Size.Height);
			aString.DrawInRect(aFinalRect,aAttributes);
			return aFinalRect;
		}

		private CGRect _FittedString(string sMessage, NSFont aFont) {
			NSDictionary aAttributes= NSDictionary.FromObjectsAndKeys(
				new NSObject[] {
					aFont
				},
				new NSObject[] {
					NSStringAttributeKey.Font
				});
			NSString aString= new NSString(sMessage);
			// Measures in the same way as _DrawString but with only the font, so the value's width
			// is known before it is drawn.
			return aString.BoundingRectWithSize(new CGSize(9999,9999),NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
		}

		//=============================================================================================
		// Static Methods
		//---------------------------------------------------------------------------------------------
		public static CGSize GetSizeForItem(nfloat nWidth, NSImage aImage, string sSecondary) {
			// 1 * 2 + 18 = 20, or 38 with a secondary line, which leaves room for DrawRect's
			// 36-point two-line block; a 48-point image raises the height to 48.
			nfloat nHeight= VMARGIN * 2 + TITLEHEIGHT; // minimum height
			if (string.IsNullOrEmpty(sSecondary)==false) {
				nHeight+= TITLEHEIGHT; // space for secondary line
			}
			if (aImage != null) {
				if (nHeight < aImage.Size.Height) {
					nHeight= aImage.Size.Height;
				}
			}
			return new CGSize(nWidth, nHeight);
		}
		
		// DATA
		// ---------------------------------------------------------------------------
		private NSButton								m_aCheckBox;
		private NSImage									m_aImage;
		private string									m_sPrimary, m_sSecondary, m_sValue;
		private bool									fMultiSelection;
		private NSFont									m_aFont;
		private IFormSelectorItem						m_aItem;
	}
}
