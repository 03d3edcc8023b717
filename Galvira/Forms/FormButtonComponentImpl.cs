/*
 * Wraps a rounded NSButton as a form component. Clicks are forwarded as the component's Click
 * event, caption and enabled changes are pushed onto the button, and the button itself serves as
 * both control and key view.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.AppBase.Mac;
using Galvira.Mac;

namespace Galvira.Forms
{
	internal class FormButtonComponentImpl : FormButtonComponent
	{
		private NSButton m_aButton;
		private int BUTTONBLEED = 6;
		
		public FormButtonComponentImpl(string sButtonText, FormPanelImpl aPanel) : base(aPanel)
		{
			m_aButton = FormComponentFactoryImpl.CreateButton(sButtonText);
			
			m_aButton.BezelStyle = NSBezelStyle.Rounded;
			// Unhooked in Dispose so the button stops calling into a disposed component.
			m_aButton.Activated += Button_Clicked;
			
			SetComponentView(m_aButton, null, null, null);
			this.FormComponentView.SetControlOffset( -BUTTONBLEED, BUTTONBLEED);			
			SetAccessibilty();
		}
		
		protected override void Dispose(bool fDisposing)
		{
			if ( m_aButton != null )
			{
				m_aButton.Activated -= Button_Clicked;
			}
			
			base.Dispose(fDisposing);
		}
		
		public override NSView GetControl()
		{
			return m_aButton;
		}
		
		protected override void SetAccessibilty()
		{
		}
		
		public override nfloat GetComponentHeight()
		{
			// Reports the button's current frame height, which follows the caption through
			// SizeToFit in OnCaptionChanged.
			return m_aButton.Frame.Height;
		}
		
		public override NSView GetKeyView()
		{
			return m_aButton;
		}
		
		public override void SetNextKeyView(NSView aView)
		{
			m_aButton.NextKeyView = aView;
		}
		
		#region UI Responders
		protected override void OnEnabledChanged(EventArgs e)
		{
			m_aButton.Enabled = this.EffectiveEnabled;
			base.OnEnabledChanged(e);
		}
		
		protected override void OnCaptionChanged(EventArgs e)
		{
			// A null caption becomes an empty title, and SizeToFit then resizes the button to the
			// new text.
			m_aButton.Title = Caption ?? String.Empty;
			m_aButton.SizeToFit();
			
			base.OnCaptionChanged(e);
		}
		
		private void Button_Clicked(object aObject, EventArgs aArgs)
		{
			OnClick(EventArgs.Empty);		// Just bump the event up
		}
		#endregion
		
	}
}
