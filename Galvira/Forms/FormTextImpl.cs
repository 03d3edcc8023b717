/*
 * Shows a read-only block of text in an NSTextView with the theme's medium font and secondary
 * colour, no background, and no label or input control. Its height is found by fitting the text
 * view to the width the form currently allows. Style tags can override its colours.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
  internal class FormTextImpl : FormComponentImpl
  {
    public FormTextImpl(string sText, NSTextAlignment aAlignment, FormPanelImpl aPanel) : base(aPanel)
    {
      m_aTextView = new NSTextView()
      { 
        Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.MediumText),
        TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary,
        Selectable = false,
        BackgroundColor = NSColor.Clear
      };

      var aContainer = m_aTextView.LayoutManager.TextContainers;
      m_aTextView.Value = sText ?? string.Empty;
      m_aTextView.Alignment = aAlignment;
      m_aTextView.Editable = false;
      m_aTextView.Selectable = true;
      m_aTextView.VerticallyResizable = true;
      m_aTextView.TextContainerInset = new CGSize(-2, 0);

      SetComponentView(m_aTextView, null, null, null);
      SetAccessibilty();
    }

    public override bool HasReadOnlyView
    {
      get { return false; }
    }

    public override void ApplyStyle(string sStyleTag)
    {
      base.ApplyStyle(sStyleTag);

      // Hex colours from the style replace the background and text colours only when they are
      // non-empty; otherwise the current colours stay.
      var aStyle = Form.FindStyleByTag(StyleTag);

      // Main Text
      if (!string.IsNullOrEmpty(aStyle.MainComponentBackgroundRGB))
      {
        m_aTextView.BackgroundColor = Color.FromHex(aStyle.MainComponentBackgroundRGB);
      }
      if (!string.IsNullOrEmpty(aStyle.MainComponentForegroundRGB))
      {
        m_aTextView.TextColor = Color.FromHex(aStyle.MainComponentForegroundRGB);
      }
    }

    public string GetTrimmedText()
    {
      return m_aTextView.Value.Trim();
    }

    public override string Text
    {
      get { return m_aTextView.Value; }
      set 
      { 
        // Null becomes empty, and the form relayouts for the new text height.
        m_aTextView.Value = value ?? string.Empty;
        Form.Layout();
      }
    }

    public override NSTextField GetLabel()
    {
      return null;
    }

    public override NSView GetControl()
    {
      return null;
    }

    protected override void SetAccessibilty()
    {
    }

    public override nfloat GetComponentHeight()
    {
      // A hidden or missing view takes no space.
      if (FormComponentView == null || FormComponentView.Hidden)
      {
        return 0;
      }

      var nWidth = FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
      // Fixes the width to the form's available width, then lets SizeToFit grow the height to fit
      // the wrapped text.
      m_aTextView.SetFrameSize(new CGSize(nWidth, m_aTextView.Frame.Height));
      m_aTextView.SizeToFit();

      return m_aTextView.Frame.Height;
    }

    public override nfloat MinHeight
    {
      get { return 0; }
    }

    protected override void OnLabelChanged(EventArgs e)
    {
      // The label is shown as the body text, replacing the current value.
      m_aTextView.Value = Label ?? string.Empty;
      Form.Layout();

      base.OnLabelChanged(e);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      // The view stays non-editable whatever the enabled state.
      m_aTextView.Editable = false;

      base.OnEnabledChanged(e);
    }

    private NSTextView m_aTextView;
  }
}
