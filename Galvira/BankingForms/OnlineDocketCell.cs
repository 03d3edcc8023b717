using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A row of an online docket: the status icon and the line's text.
	/// </summary>
	public class OnlineDocketCell : NSView
	{
		private const int ICONSIZE = 16;
		private const int PADDING = 4;

		private readonly NSImageView m_aIconView;
		private readonly NSTextField m_aTextField;

		/// <summary>
		/// Creates an empty cell.
		/// </summary>
		public OnlineDocketCell() : this(new CGRect(0, 0, 300, ICONSIZE + 2 * PADDING))
		{
		}

		/// <summary>
		/// Creates an empty cell of a frame.
		/// </summary>
		public OnlineDocketCell(CGRect aFrame) : base(aFrame)
		{
			m_aIconView = new NSImageView(new CGRect(PADDING, PADDING, ICONSIZE, ICONSIZE));
			m_aTextField = new NSTextField(new CGRect(2 * PADDING + ICONSIZE, PADDING, aFrame.Width - 3 * PADDING - ICONSIZE, aFrame.Height - 2 * PADDING))
			{
				Editable = false,
				Bordered = false,
				DrawsBackground = false,
				TextColor = AppTheme.Singleton.ShinyColorTextPrimary,
			};
			m_aTextField.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			AddSubview(m_aIconView);
			AddSubview(m_aTextField);
		}

		/// <summary>
		/// The image of a status icon (status_success, status_fail, status_warn, status_info).
		/// </summary>
		public static NSImage GetImage(string sIcon)
		{
			if (string.IsNullOrEmpty(sIcon))
			{
				return null;
			}
			return FormIconsSourceCollection.Singleton.GetImage(sIcon);
		}

		/// <summary>
		/// Shows a docket line.
		/// </summary>
		public void SetDocketItem(OnlineDocketListItem aItem)
		{
			m_aTextField.StringValue = aItem?.Text ?? string.Empty;
			m_aIconView.Image = GetImage(aItem?.Icon);
		}

		/// <summary>
		/// The height the cell needs for its text at a width.
		/// </summary>
		public nfloat GetHeight(nfloat nWidth)
		{
			nfloat nTextWidth = nWidth - 3 * PADDING - ICONSIZE;
			CGSize aSize = m_aTextField.SizeThatFits(new CGSize(nTextWidth > 0 ? nTextWidth : 1, 0));
			nfloat nHeight = aSize.Height > ICONSIZE ? aSize.Height : ICONSIZE;
			return nHeight + 2 * PADDING;
		}
	}
}
