/*
 * Hosts a FormBannerView as a form component. Each property-change hook turns the component's icon
 * name, colour names, title and text into values on the view. Colour names resolve through
 * AppTheme, and an empty name falls back to a theme default. The icon, title and text hooks can
 * change the banner's height, so they call Form.Layout afterwards. GetComponentHeight sizes the
 * view to the form's control width and reports the resulting height. The banner has neither a
 * read-only variant nor a mandatory marker.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using Galvira.Mac;
using Galvira.AppBase;
using Galvira.AppBase.Mac;
using System.Runtime.CompilerServices;

namespace Galvira.Forms
{
	public class FormBannerComponentImpl : FormBannerComponent
	{
		FormBannerView m_aBannerView;
		
		public FormBannerComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			// Corner radius 0 and zero horizontal margins let the banner span the full control
			// width with square edges.
			m_aBannerView = new FormBannerView();
			m_aBannerView.CornerRadius = 0;
			SetComponentView(m_aBannerView, null, null, null);
			this.FormComponentView.SetHMargin((nfloat)0, (nfloat)0);
			this.FormComponentView.HasMandatory = false;
		}
		
		public override bool HasReadOnlyView
		{
			get { return false; }
		}
		
		protected override void Dispose(bool fDisposing)
		{
			if ( m_aBannerView != null )
			{
				m_aBannerView.RemoveFromSuperview();
			}
			
			base.Dispose(fDisposing);
		}

		#region UI Responders
		protected override void OnIconNameChanged(EventArgs e)
		{
			string sImageFile = IconName;
			NSImage aImage = null;
			
			if ( !String.IsNullOrEmpty(sImageFile) )
			{
				aImage = Form.GetImage(sImageFile);
			}
			
			// An empty icon name clears the image, which also moves the text back to the left
			// margin.
			m_aBannerView.Image = aImage;
			
			Form.Layout();
			
			base.OnIconNameChanged(e);
		}
		
		protected override void OnIconColorNameChanged(EventArgs e)
		{
			base.OnIconColorNameChanged(e);
			
			// An empty colour name gives null, which the view treats as showing the image
			// untinted.
			m_aBannerView.IconColor = (String.IsNullOrEmpty(IconColorName) ? null : AppTheme.Singleton.GetColorByName(IconColorName));	
		}
		

		protected override void OnBackgroundColorNameChanged(EventArgs e)
		{
			m_aBannerView.BackgroundColor = (String.IsNullOrEmpty(BackgroundColorName) ? AppTheme.Singleton.ShinyColorBackgroundPanel : AppTheme.Singleton.GetColorByName(BackgroundColorName));
			
			base.OnBackgroundColorNameChanged(e);
		}

		protected override void OnTitleChanged(EventArgs e)
		{
			m_aBannerView.Title = Title;
			Form.Layout();
			
			base.OnTitleChanged(e);
		}

		protected override void OnTitleColorNameChanged(EventArgs e)
		{
			m_aBannerView.TitleColor = ( String.IsNullOrEmpty(TitleColorName) ? AppTheme.Singleton.ShinyColorTextPrimary : AppTheme.Singleton.GetColorByName(TitleColorName));
			
			base.OnTitleColorNameChanged(e);
		}
		
		protected override void OnTextChanged(EventArgs e)
		{
			m_aBannerView.SubTitle = Text ?? String.Empty;
			Form.Layout();
			
			base.OnTextChanged(e);
		}

		protected override void OnTextColorNameChanged(EventArgs e)
		{
			m_aBannerView.TextColor = (String.IsNullOrEmpty(TextColorName) ? AppTheme.Singleton.ShinyColorTextSecondary : AppTheme.Singleton.GetColorByName(TextColorName));
			
			base.OnTextColorNameChanged(e);
		}
		#endregion
		
		public override nfloat GetComponentHeight()
		{
			if ( this.FormComponentView == null )
			{
				return (nfloat)0f;
			}
			
			// Setting the view's frame here, not just measuring it, keeps the frame in step with
			// the height reported to the form; CellSizeForWidth wraps title and subtitle at this
			// width.
			nfloat nWidth = this.FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
			CGSize aSize = m_aBannerView.CellSizeForWidth(nWidth);
			m_aBannerView.SetFrameSize(aSize);
			
			return m_aBannerView.Frame.Height;
		}
	}
}
