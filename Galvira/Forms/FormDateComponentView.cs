/*
 * Builds a view with two children stacked in the same place: a selectable, non-editable label that
 * starts hidden, and a date picker. Layout gives both the view's full size, so whichever one is
 * visible fills the view. The view takes its preferred size from the picker. Callers reach both
 * children through DateField and ReadOnlyField.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Forms.Elements;

namespace Galvira.Forms
{
	/// <summary>
	/// Form date component view
	/// </summary>
	public class FormDateComponentView : NSView
	{
		private NSTextField m_aReadOnlyField;
		private Galvira.Forms.Elements.DatePicker m_aDateField;

		/// <summary>
		/// Date component constructor
		/// </summary>
		public FormDateComponentView()
		{
			m_aReadOnlyField = ElementFactory.CreateLabel(string.Empty, true);
			m_aReadOnlyField.TextColor = AppTheme.Singleton.ShinyColorTextPrimary;
			m_aReadOnlyField.Alignment = NSTextAlignment.Left;
			// Hidden at start, so the picker is what shows, since both cover the same rectangle.
			m_aReadOnlyField.Hidden = true;
			m_aReadOnlyField.Editable = false;
			m_aReadOnlyField.Bordered = false;
			m_aReadOnlyField.Selectable = true;
			AddSubview(m_aReadOnlyField);

			m_aDateField = new DatePicker();
			m_aDateField.Font = AppTheme.Singleton.GetFont(AppThemeFonts._3);
			AddSubview(m_aDateField);
		}

		/// <summary>
		/// Get DateField textbox
		/// </summary>
		public DatePicker DateField
		{
			get
			{
				return m_aDateField;
			}
		}

		/// <summary>
		/// Get ReadOnlyField textbox
		/// </summary>
		public NSTextField ReadOnlyField
		{
			get
			{
				return m_aReadOnlyField;
			}
		}

		/// <summary>
		/// Get intrinsic content size
		/// </summary>
		public override CGSize IntrinsicContentSize
		{
			get
			{
				// Follows the picker even while the read-only label is the visible child.
				return m_aDateField.IntrinsicContentSize;
			}
		}

		/// <summary>
		/// Layout
		/// </summary>
		public override void Layout()
		{
			base.Layout();
			
			// Zero origin plus the view's own Frame size makes each child fill the view exactly,
			// so the two overlap fully.
			m_aReadOnlyField.Frame = new CGRect(CGPoint.Empty, this.Frame.Size);
			m_aDateField.Frame = new CGRect(CGPoint.Empty, this.Frame.Size);
		}
	}
}
