/*
 * Non-interactive separator built on a 16-high Divider view, with no buttons and no read-only
 * view. Text always returns a fixed string and ignores writes. Both height and MinHeight come from
 * the divider frame, and the divider is removed from the accessibility tree.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms
{
	public class FormDividerComponentImpl : FormComponentImpl
	{
		private NSView m_aDivider;

		public FormDividerComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			m_aDivider = new Divider(new CGRect(0, 0, 0, 16));
			SetComponentView(m_aDivider);
		}

		public override string Text
		{
			get
			{
				return "Divider";
			}
			set
			{	
			}
		}

		public override bool HasReadOnlyView
		{
			get
			{
				return false;
			}
		}

		public override NSView GetControl()
        {
            return null; // There is no selectable value here
        }

		protected override void SetAccessibilty()
		{
			m_aDivider.AccessibilityElement = false;
		}

		public override nfloat GetComponentHeight()
		{
			return m_aDivider.Frame.Height;
		}

		public override nfloat MinHeight => m_aDivider.Frame.Height;
    }
}
