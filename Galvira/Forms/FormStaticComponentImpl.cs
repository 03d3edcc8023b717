/*
 * Shows static text, with an optional icon, in a FormStaticComponentImplView whose font,
 * alignment, icon and style follow the component's properties. Each change to the text, icon,
 * size, weight or alignment updates the view and relayouts the form. The height is measured at the
 * width the form currently allows.
 */
using System;

using AppKit;

namespace Galvira.Forms
{
  public class FormStaticComponetImpl : FormStaticComponent
  {
    public FormStaticComponetImpl(FormPanelImpl aPanel) : base(aPanel)
    {
      m_aStaticView = new FormStaticComponentImplView();
      m_aStaticView.Font = FormPanelImpl.GetFontSize(TextSize, TextWeight);
      // Any alignment other than Center, Left or Right throws here, so an unknown value makes
      // construction fail.
      m_aStaticView.Alignment = _ConvertTextAlignment(TextAlignment);

      SetComponentView(m_aStaticView, null, null, null);
    }

    public override bool HasReadOnlyView
    {
      get { return false; }
    }

    protected override void SetText(string sText)
    {
      // Null becomes an empty string.
      m_aStaticView.Text = sText ?? string.Empty;
      Form.Layout();
    }

    protected override string GetText()
    {
      return m_aStaticView.Text;
    }

    public override nfloat GetComponentHeight()
    {
      if (FormComponentView == null)
      {
        return 0;
      }

      // The width comes from the form view's current width; the view is resized to the cell size
      // for that width, so wrapped text yields a taller height.
      var nWidth = FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
      var aSize = m_aStaticView.CellSizeForWidth(nWidth);

      m_aStaticView.SetFrameSize(aSize);

      return m_aStaticView.Frame.Height;
    }

    public override NSView GetControl()
    {
      return m_aStaticView;
    }

    protected override void SetAccessibilty()
    {
    }

    protected sealed override void OnIconNameChanged(EventArgs e)
    {
      NSImage aImage = null;
      // An empty icon name clears the image.
      if (!string.IsNullOrEmpty(IconName))
      {
        aImage = Form.GetImage(IconName);
      }
      m_aStaticView.Image = aImage;
      Form.Layout();
    }

    protected override void OnTextSizeChanged(EventArgs e)
    {
      m_aStaticView.Font = FormPanelImpl.GetFontSize(TextSize, TextWeight);
      Form.Layout();

      base.OnTextSizeChanged(e);
    }

    protected override void OnTextWeightChanged(EventArgs e)
    {
      m_aStaticView.Font = FormPanelImpl.GetFontSize(TextSize, TextWeight);
      Form.Layout();

      base.OnTextWeightChanged(e);
    }

    protected override void OnTextAlignmentChanged(EventArgs e)
    {
      m_aStaticView.Alignment = _ConvertTextAlignment(TextAlignment);
      Form.Layout();

      base.OnTextAlignmentChanged(e);
    }

    private NSTextAlignment _ConvertTextAlignment(FormTextAlignment nFormTextAlignment)
    {
      switch (nFormTextAlignment)
      {
        case FormTextAlignment.Center:
          return NSTextAlignment.Center;
        case FormTextAlignment.Left:
          return NSTextAlignment.Left;
        case FormTextAlignment.Right:
          return NSTextAlignment.Right;
        default:
          throw new Exception();
      }
    }

    protected override void OnStyleChanged(EventArgs e)
    {
      base.OnStyleChanged(e);

      // The base handler runs first, and only then is the new Style copied to the view.
      m_aStaticView.Style = Style;
    }

    private FormStaticComponentImplView m_aStaticView;
  }
}
