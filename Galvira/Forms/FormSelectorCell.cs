/*
 * Draws a custom pop-up selector with an optional tinted icon, a title with an optional secondary
 * line, an optional right-hand value text and a drop-down arrow. The selected menu item's
 * RepresentedObject is unwrapped from WrapperFormSelectorItem into an IFormSelectorItem. The
 * component's Flags decide whether the icon, secondary text and value text are shown at all.
 * Sizing through CellSize and GetSizeForItem shares the title and subtitle heights measured once
 * in the constructor with the drawing code. Before Big Sur the bezel is drawn by hand, and the
 * layer border and background are reapplied whenever the control view or the enabled state
 * changes.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;

using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
  internal class FormSelectorCell : NSPopUpButtonCell
  {
    static FormSelectorCell()
    {
    }

    /// <summary>
    /// Field initializers run before this body, so both fonts are already set when the sample
    /// string, which has capitals and descenders, is measured for line heights.
    /// </summary>
    public FormSelectorCell(FormSelectorComponent aComp)
    {
      m_aTitleHeight = _FittedString("aA123gG", g_aFont).Height;
      m_aSubTitleHeight = _FittedString("aA123gG", g_aSubTitleFont).Height;

      PreferredEdge = NSRectEdge.MinYEdge;
      m_aFormSelectorComponent = aComp;

      // The arrow is fixed at 18x18, and its width is reserved on the right when text is laid out.
      m_aDropDownImage = Galvira.Mac.Image.Resize(FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown), new CGSize(18, 18));
    }

    private NSFont g_aFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.MediumText);
    private NSFont g_aSubTitleFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.MediumSubText);

    /// <summary>
    /// Fallback heights, replaced by the measured ones in the constructor.
    /// </summary>
    private nfloat m_aTitleHeight = 12;
    private nfloat m_aSubTitleHeight = 10;

    private NSColor m_aColorDisabled = FormTheme.ComponentColorDisabled;
    private NSColor m_aColorEnabled = FormTheme.ComponentColorEnabled;

    public override CGSize CellSize
    {
      get
      {
        // With no wrapped selection, the first component item is measured instead, so the cell
        // already has the height its items need; with no items the selected values are null and
        // only the title height counts.
        if (SelectedItem == null || (SelectedItem.RepresentedObject as WrapperFormSelectorItem) == null)
        {
          if (m_aFormSelectorComponent.Items != null && m_aFormSelectorComponent.Items.Count > 0)
          {
            IFormSelectorItem aItem = m_aFormSelectorComponent.Items[0];

            var aImage = _GetImageForItem(aItem);
            string sSecondary = _GetSecondaryText(aItem);

            return GetSizeForItem(base.CellSize.Width, aImage, sSecondary);
          }
        }

        return GetSizeForItem(base.CellSize.Width, SelectedImage, SelectedSecondary);
      }
    }

    public CGSize GetSizeForItem(nfloat nWidth, NSImage aImage, string sSecondary)
    {
      // For example, a title height of 14 and a subtitle height of 12 give 22, or 36 with
      // secondary text; a 40-point-high image raises the result to 40.
      var nHeight = m_aTitleHeight + 8; // We add 4 from above and 4 from below

      if (!string.IsNullOrEmpty(sSecondary))
        nHeight += m_aSubTitleHeight + VPADDING; // We add 2 between title and secondary

      if (aImage!=null)
      {
        if (nHeight < aImage.Size.Height)
        {
          nHeight = aImage.Size.Height;
        }
      }

      return new CGSize(nWidth, nHeight);
    }

    protected NSImage SelectedImage
    {
      get
      {
        var aCurrentItem = SelectedFormSelectorItem;
        return _GetImageForItem(aCurrentItem);
      }
    }

    protected string SelectedPrimary
    {
      get
      {
        var aCurrentItem = SelectedFormSelectorItem;
        return aCurrentItem == null ? null : aCurrentItem.PrimaryText;
      }
    }

    protected string SelectedSecondary
    {
      get
      {
        var aCurrentItem = SelectedFormSelectorItem;
        return _GetSecondaryText(aCurrentItem);
      }
    }

    private IFormSelectorItem SelectedFormSelectorItem
    {
      get
      {
        // Null when nothing is selected or the menu item carries no WrapperFormSelectorItem; every
        // Selected property goes through here.
        if (SelectedItem == null)
        {
          return null;
        }

        WrapperFormSelectorItem aWrapper = SelectedItem.RepresentedObject as WrapperFormSelectorItem;
        if (aWrapper == null)
        {
          return null;
        }

        return aWrapper.FormSelectorItem;
      }
    }

    private NSImage _GetImageForItem(IFormSelectorItem aItem)
    {
      if (aItem == null)
        return null;

      // Icons appear only when the component has the WithIcon flag and the item names an icon.
      if ((m_aFormSelectorComponent.Flags & FormSelectorComponentFlags.WithIcon) == 0)
      {
        return null;
      }

      if (string.IsNullOrEmpty(aItem.IconName))
      {
        return null;
      }

      var aImage = m_aFormSelectorComponent.Form.GetImage(aItem.IconName);

      if (aImage != null)
      {
        // The image is tinted with the primary text colour, and anything taller than 18 is forced
        // to 16x16: for example, 24x24 becomes 16x16, while 18x18 is kept.
        aImage = aImage.TintImage(AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary);
        if (aImage.Size.Height > 18)
        {
          aImage = aImage.Resize(new CGSize(16, 16));
        }
      }

      return aImage;
    }

    private string _GetSecondaryText(IFormSelectorItem aItem)
    {
      // Secondary text is suppressed entirely unless the WithSecondaryText flag is set.
      if ((m_aFormSelectorComponent.Flags & FormSelectorComponentFlags.WithSecondaryText) == 0)
      {
        return null;
      }

      if (aItem == null)
      {
        return null;
      }

      return aItem.SecondaryText;
    }

    protected string SelectedValue
    {
      get
      {
        // Value text is shown only with the WithValueText flag.
        if ((m_aFormSelectorComponent.Flags & FormSelectorComponentFlags.WithValueText) == 0)
        {
          return null;
        }

        var aCurrentItem = SelectedFormSelectorItem;
        return aCurrentItem == null ? null : aCurrentItem.ValueText;
      }
    }

    public override NSView ControlView 
    { 
      get { return base.ControlView; }

      set
      {
        // Restyles the layer as soon as a view is attached, since _BigSurBorder does nothing while
        // ControlView is null.
        base.ControlView = value;

        _BigSurBorder();
      }
    }

    public override bool Enabled
    {
      get { return base.Enabled; }
      set
      {
        // Border and background colours depend on the enabled state, so they are reapplied on
        // every change.
        base.Enabled = value;

        _BigSurBorder();
      }
    }

    private NSImage m_aDropDownImage;

    private FormSelectorComponent m_aFormSelectorComponent;

    public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
    {
      // Nothing is drawn until the cell is bound to a component on a form.
      if (m_aFormSelectorComponent == null || m_aFormSelectorComponent.Form == null)
      {
        return;
      }

      var aImage = SelectedImage;
      var sValue = SelectedValue;
      var sSecondary = SelectedSecondary;
      var sPrimary = SelectedPrimary;

      // The arrow appears only when enabled, 4 points from the right edge and centred vertically.
      if (Enabled)
      { 
        // Draw arrow
        m_aDropDownImage.Draw(new CGRect(inView.Frame.Width - m_aDropDownImage.Size.Width - 4, (inView.Frame.Height - m_aDropDownImage.Size.Height) / 2, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height), new CGRect(0, 0, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height), NSCompositingOperation.SourceOver, 1.0f, true, null);
      }

      if (SelectedItem != null && SelectedItem.RepresentedObject != null)
      {
        // Text starts at HMARGIN and must stop before the arrow: with a 200-wide view and an
        // 18-wide arrow, the limit is 200 - 16 - 18 = 166.
        var nImageX = HMARGIN;
        var nMaxTextWidth = inView.Frame.Width - (HMARGIN * 2) - m_aDropDownImage.Size.Width;

        nfloat nTextX = nImageX;

        if (aImage != null)
        {
          aImage.Draw(new CGRect(nTextX, (inView.Frame.Height - aImage.Size.Height) / 2, aImage.Size.Width, aImage.Size.Height), new CGRect(0, 0, aImage.Size.Width, aImage.Size.Height), NSCompositingOperation.SourceOver, 1.0f, true, null);

          // An icon moves the text right by its width plus PADDING and narrows it by the same
          // amount; a 16-wide icon moves the text to 28 and leaves 146.
          nTextX += aImage.Size.Width + PADDING;
          nMaxTextWidth -= aImage.Size.Width + PADDING;
        }

        if (!string.IsNullOrWhiteSpace(sValue))
        { 
          var aSize = _FittedString(sValue, g_aFont);
          nMaxTextWidth -= aSize.Size.Width - PADDING;
          // The value text is right-aligned HMARGIN from the view's right edge, at its measured
          // width.
          _DrawString((sValue ?? string.Empty), g_aFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(inView.Frame.Width - HMARGIN - aSize.Width, (inView.Frame.Height - aSize.Height) / 2, aSize.Width, aSize.Height));
        }

        var aPrimarySize = _FittedString((sPrimary == null ? string.Empty : sPrimary), g_aFont);
        var aSecondarySize = _FittedString((sSecondary == null ? string.Empty : sSecondary), g_aSubTitleFont);
        // The title and secondary line are centred as one block with VPADDING between them; for
        // 17-high and 14-high lines in a 40-high view, the block is 33 high and starts at 3.5.
        var nTotalHeight = !string.IsNullOrWhiteSpace(sSecondary) ? aPrimarySize.Height + VPADDING + aSecondarySize.Height : aPrimarySize.Height;

        var nTextY = (inView.Frame.Height - nTotalHeight) / 2;

        if (!string.IsNullOrWhiteSpace(sSecondary))
        {
          _DrawString(sPrimary, g_aFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(nTextX, nTextY, nMaxTextWidth, aPrimarySize.Height));
          _DrawString((sSecondary == null ? string.Empty : sSecondary), g_aSubTitleFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary, new CGRect(nTextX, nTextY + VPADDING + aPrimarySize.Height, nMaxTextWidth, aSecondarySize.Height));
        }
        else
        {
          _DrawString(sPrimary, g_aFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(nTextX, nTextY, nMaxTextWidth, aPrimarySize.Height));
        }
      }
    }

    public override void DrawBezelWithFrame(CGRect frame, NSView controlView)
    {
      // The bezel is drawn here only before Big Sur: a 1-point divider-coloured frame inset by one
      // point when enabled, or a gray fill when disabled. On later versions nothing is drawn here,
      // and the border comes from the layer _BigSurBorder configures.
      if (!MacVersion.IsBigSurOrHigher())
      {
        if (Enabled)
        {
          AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.Set();

          NSGraphics.FrameRectWithWidth(new CGRect(1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2), 1);
        }
        else
        {
          FormTheme.BackgroundGray.Set();

          NSGraphics.RectFill(new CGRect(1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2));
        }
      }
    }

    public override CGRect GetFocusRingMaskBounds(CGRect cellFrame, NSView controlView)
    {
      // The focus ring covers the whole control rather than the cell frame.
      return controlView.Bounds;
    }

    /// <summary>
    /// Horizontal inset for the icon, the text and the value text.
    /// </summary>
    public const int HMARGIN = 8;
    public const int VMARGIN = 4;
    /// <summary>
    /// Gap between the icon and the text.
    /// </summary>
    public const int PADDING = 4;
    /// <summary>
    /// Gap between the title and the secondary line, used both when sizing and when drawing.
    /// </summary>
    public const int VPADDING = 2;

    #region Private

    private void _BigSurBorder()
    {
      // Makes the control layer-backed with a 1-point border and a 4-point corner radius; when
      // enabled it uses the divider colour and the enabled background, and when disabled a clear
      // border and the disabled background.
      if (ControlView != null)
      {
        ControlView.WantsLayer = true;
        ControlView.Layer.BorderWidth = 1;
        ControlView.Layer.CornerRadius = 4;

        if (Enabled)
        {
          ControlView.Layer.BorderColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
          ControlView.Layer.BackgroundColor = m_aColorEnabled.CGColor;
        }
        else
        {
          ControlView.Layer.BorderColor = NSColor.Clear.CGColor;
          ControlView.Layer.BackgroundColor = m_aColorDisabled.CGColor;
        }
      }
    }

    #region Draw

    static CGRect _FittedString(string sMessage, NSFont aFont)
    {
      var aAttributes = new NSDictionary(
          NSStringAttributeKey.Font, aFont);
      NSString aString = new NSString(sMessage);
      // Measures with only the font against a 9999 by 9999 bound, so the result is the unwrapped
      // single-line size.
      return aString.BoundingRectWithSize(new CGSize(9999, 9999), NSStringDrawingOptions.UsesFontLeading, aAttributes);
    }

    CGRect _DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
    {
      // Tail truncation makes text longer than the given width end in an ellipsis instead of
      // running past it.
      var aParagraph = new NSMutableParagraphStyle();
      aParagraph.LineBreakMode = NSLineBreakMode.TruncatingTail;

      var aAttributes = NSDictionary.FromObjectsAndKeys(
          new NSObject[] { aFont, aColor, aParagraph },
          new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle });

      NSString aString = new NSString(sMessage);

      CGRect aSize = aString.BoundingRectWithSize(new CGSize(9999, 9999), NSStringDrawingOptions.UsesFontLeading, aAttributes);

      // The caller's X, Y and width are kept, but the height is the measured text height; this
      // rectangle is both drawn into and returned.
      var aSizeWide = new CGRect(aRect.Location.X, aRect.Location.Y, aRect.Width, aSize.Size.Height);

      aString.DrawString(aSizeWide, aAttributes);

      return aSizeWide;
    }

    #endregion

    #endregion
  }
}
