using System;
using AppKit;
using CoreGraphics;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A table cell of the category tree: the category's icon and label; clicking it (to expand or collapse the
	/// category) raises <see cref="Clicked"/>.
	/// </summary>
	public class CategoryExpandTableCell : NSView
	{
		private readonly NSImageView m_aIconView;
		private readonly NSButton m_aLabelButton;
		private readonly ICategoryTreeCellContent m_aContent;
		private NSColor m_aIconColor;

		/// <summary>Raised when the cell is clicked.</summary>
		public event EventHandler Clicked;

		/// <summary>
		/// Creates the cell of a tree item.
		/// </summary>
		/// <param name="aContent">The item's label and icon</param>
		/// <param name="fIndent">True to indent the cell as a child</param>
		public CategoryExpandTableCell(ICategoryTreeCellContent aContent, bool fIndent = false) : base(new CGRect(0, 0, 200, 20))
		{
			m_aContent = aContent;
			nfloat x = fIndent ? 16 : 0;
			m_aIconView = new NSImageView(new CGRect(x, 2, 16, 16));
			m_aLabelButton = new NSButton(new CGRect(x + 20, 0, 180 - x, 20)) { Title = aContent?.Label ?? string.Empty, Bordered = false };
			m_aLabelButton.AutoresizingMask = NSViewResizingMask.WidthSizable;
			m_aLabelButton.Activated += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
			AddSubview(m_aIconView);
			AddSubview(m_aLabelButton);
			_SetIcon();
		}

		/// <summary>The label's colour.</summary>
		public NSColor TextColor { get; set; }

		/// <summary>The label's font.</summary>
		public NSFont Font
		{
			get { return m_aLabelButton.Font; }
			set { m_aLabelButton.Font = value; }
		}

		/// <summary>The icon's tint.</summary>
		public NSColor IconColor
		{
			get { return m_aIconColor; }
			set { m_aIconColor = value; _SetIcon(); }
		}

		private void _SetIcon()
		{
			m_aIconView.Image = FinModelImages.GetCategory(FormIconsSourceCollection.Singleton, m_aContent?.IconName, m_aIconColor);
		}
	}
}
