/*
 * Section header made from a bold, left-aligned, non-selectable label that serves as both label
 * and control. Text reads and writes the label directly. It adds no colon, has no read-only view
 * and does nothing for accessibility. GetComponentHeight adds 10 to the label's intrinsic height,
 * matching the 10 given to SetVMargin.
 */
using AppKit;
using Galvira.AppBase;
using Galvira.Forms.Elements;
using System;

namespace Galvira.Forms
{
	internal class FormHeaderComponentImpl : FormComponentImpl
	{
		TextField m_aHeader;

		public FormHeaderComponentImpl(string sLabel, FormPanelImpl aPanel) : base(aPanel)
		{
			m_aHeader = FormComponentFactoryImpl.CreateLabel(sLabel, false); 
			m_aHeader.TextColor = AppTheme.Singleton.ShinyColorTextPrimary;
			m_aHeader.Alignment = NSTextAlignment.Left;
			m_aHeader.Font = AppTheme.Singleton.GetFont(AppThemeFonts.NormalMediumBold);
			m_aHeader.Selectable = false;
			m_aHeader.PaddingLeft = 0;

			SetComponentView(m_aHeader);
			FormComponentView.SetVMargin(10, 0);

			SetAccessibilty();
		}

		public override string Text
		{
			get
			{
				return m_aHeader.StringValue;
			}
			set
			{
				// Null is stored as an empty string.
				m_aHeader.StringValue = value != null ? value : string.Empty;
			}
		}

		public override bool CanLabelAddColon => false;

		public override bool HasReadOnlyView => false;

		public override NSTextField GetLabel()
		{
			return m_aHeader;
		}

		public override NSView GetControl()
		{
			return m_aHeader;
		}

		protected override void SetAccessibilty()
		{}

		public override nfloat GetComponentHeight()
		{
			return m_aHeader.IntrinsicContentSize.Height + 10;
		}
	}
}
