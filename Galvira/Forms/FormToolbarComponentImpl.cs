/*
 * Binds a toolbar component to an NSButton supplied by the caller. Clicks are raised as the
 * component's Click, and the enabled and visible states are mirrored onto the button. Changes to
 * the image, caption or kind rebuild the button's appearance through _UpdateButton.
 */
using System;

using AppKit;
using CoreGraphics;

using Galvira.Mac;

namespace Galvira.Forms
{
  public class FormToolbarComponentImpl : FormToolbarComponent
  {
    public FormToolbarComponentImpl(FormPanelImpl aFormPanelImpl, NSButton aButton, FormButtonKind nKind) : base(aFormPanelImpl, nKind)
    {
      m_aButton = aButton;

      m_aButton.Activated += Button_Click;

      _UpdateButton();
    }

    protected override void Dispose(bool disposing)
    {
      if (m_aButton != null)
      {
        // Unhooks the click handler added in the constructor.
        m_aButton.Activated -= Button_Click;
      }

      base.Dispose(disposing);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      m_aButton.Enabled = Enabled;
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      // Hiding the button changes the toolbar, so the panel relayouts.
      m_aButton.Hidden = !Visible;

      ((FormPanelImpl)Form).Layout();
    }

    private void Button_Click(object sender, EventArgs e)
    {
      OnClick(EventArgs.Empty);
    }

    protected override void OnImageNameChanged(EventArgs e)
    {
      _UpdateButton();

      base.OnImageNameChanged(e);
    }

    protected override void OnCaptionChanged(EventArgs e)
    {
      _UpdateButton();

      base.OnCaptionChanged(e);
    }

    protected override void OnHelpTextChanged(EventArgs e)
    {
      m_aButton.AccessibilityTitle = HelpText;

      base.OnHelpTextChanged(e);
    }

    protected override void OnKindChanged(EventArgs e)
    {
      _UpdateButton();

      base.OnKindChanged(e);
    }

    private void _UpdateButton()
    {
      // Image buttons clear the title and take an image; text kinds set only the title and leave
      // any existing image in place.
      switch (Kind)
      {
        case FormButtonKind.ImageButton:
          NSImage aImage = null;
          if (!string.IsNullOrEmpty(ImageName))
          {
            var aFormPanelImpl = (FormPanelImpl)Form;
            // An image named with an -18 suffix is preferred: for ImageName "save", "save-18" is
            // tried first, then "save" is resized to 18x18 keeping its aspect ratio, unless it is
            // already that size.
            aImage = aFormPanelImpl.GetImage(ImageName + "-18");
            if (aImage == null || aImage.Size == CGSize.Empty)
            {
              aImage = aFormPanelImpl.GetImage(ImageName);
              if (aImage != null)
              {
                if (aImage.Size != new CGSize(18, 18))
                {
                  aImage = aImage.ResizeMaintainingAspectRatio(new CGSize(18, 18));
                }
              }
            }
          }
          // With no image name, or when neither image is found, the button's image is cleared.
          m_aButton.Image = aImage;
          m_aButton.Title = string.Empty;
          break;
        case FormButtonKind.TextButton:
          m_aButton.Title = (Caption ?? string.Empty);
          break;
        case FormButtonKind.AccentedTextButton:
          m_aButton.Title = (Caption ?? string.Empty);
          break;
      }
    }

    private NSButton m_aButton;
  }
}
