/*
 * Shows an icon, title and subtitle in a FormNotificationView. Each property change pushes its
 * value to the view and, apart from style, asks the form for layout. Height is computed on demand
 * from the width the form gives the control.
 */
using System;
using AppKit;

namespace Galvira.Forms
{
	public class FormNotificationComponentImpl : FormNotificationComponent
	{
		FormNotificationView m_aNotificationView;

		public FormNotificationComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			m_aNotificationView = new FormNotificationView();
            SetComponentView(m_aNotificationView);
		}

		public override bool HasReadOnlyView => false;

		protected override void Dispose(bool fDisposing)
		{
			if (m_aNotificationView != null)
				m_aNotificationView.RemoveFromSuperview();
			
			base.Dispose(fDisposing);
		}

        protected override void OnIconNameChanged(System.EventArgs e)
        {	
			// An empty or null icon name clears the image rather than looking one up.
			string sIconName = this.EffectiveIconName;			
			NSImage aImage = null;
			if (!string.IsNullOrEmpty(sIconName))
				aImage = Form.GetImage(sIconName);
			
			this.m_aNotificationView.Image = aImage;
			
            this.Form.Layout();
			base.OnIconNameChanged(e);
		}

        protected override void OnPrimaryTextChanged(System.EventArgs e)
        {
			this.m_aNotificationView.Title = PrimaryText;

			this.Form.Layout();
			base.OnPrimaryTextChanged(e);
		}

		protected override void OnSecondaryTextChanged(System.EventArgs e)
        {
			// A null SecondaryText is stored as an empty subtitle.
			this.m_aNotificationView.SubTitle = SecondaryText != null ? SecondaryText : string.Empty;

			this.Form.Layout();
			base.OnSecondaryTextChanged(e);
		}

		protected override void OnStyleChanged(System.EventArgs e)
        {
			// The base runs first here and no layout is requested after the style is applied.
			base.OnStyleChanged(e);
            m_aNotificationView.Style = NotificationStyle;
        }

		public override nfloat GetComponentHeight()
		{
            // Returns 0 before SetComponentView; otherwise it fits the view to the control width
            // available within the form view and returns the resulting height.
            if(FormComponentView == null)
                return 0;

            // Calculate Height
            nfloat width = FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
            var size = m_aNotificationView.CellSizeForWidth(width);
            m_aNotificationView.SetFrameSize(size);
            return m_aNotificationView.Frame.Height;

		}
	}
}
