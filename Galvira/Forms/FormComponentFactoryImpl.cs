/*
 * Builds AppKit controls styled with the app theme's font and colors, and creates the form
 * components that fill a panel. The static Create* helpers return bare NSControls sized from a set
 * of base heights, and each height is passed through AppThemeImpl.Singleton.ScaleToFontScale on
 * every read. The instance Add* methods implement IFormComponentFactory. Each one casts the
 * incoming FormPanel to FormPanelImpl, builds the matching *Impl component bound to that panel,
 * sets its label, and registers it with AddComponent. It then returns the component so the caller
 * can configure it further. Text components that have an accessory icon combine the two halves: a
 * static helper builds the button, and the instance path attaches it to the panel's view.
 */
using System;
using System.Runtime;
using CoreGraphics;
using AppKit;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Forms.Elements;
using Galvira.Mac;

namespace Galvira.Forms
{
    /// <summary>
    /// Every public Add* method hands back the interface type while constructing the concrete *Impl
    /// class, so callers only ever see the platform-neutral form API.
    /// </summary>
    public class FormComponentFactoryImpl : IFormComponentFactory
    {
        /// <summary>
        /// Base heights in unscaled points, where a large text box is 210 and a multiline box is
        /// 55. Layout code should read them through the matching scaled property below, so that the
        /// theme's font scale is applied.
        /// </summary>
        public const float g_nDEFAULTHEIGHT_LARGE_TEXTBOX = 210;
        public const float g_nDEFAULTHEIGHT_MULTILINE_TEXTBOX = 55;
        /// <summary>
        /// Each of these properties recomputes on every read by passing the base value through
        /// ScaleToFontScale and narrowing the result to float. Nothing is cached, so a change in
        /// the theme's scale shows up on the next read.
        /// </summary>
        public static float MandatoryHeight_Button { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nMANDATORYHEIGHT_BUTTON); } }
        public static float DefaultHeight_Textbox { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_TEXTBOX); } }
        public static float DefaultHeight_LargeTextbox { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_LARGE_TEXTBOX); } }
        public static float Default_Multiline_Textbox { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_MULTILINE_TEXTBOX); } }
        /// <summary>
        /// Most single-line controls share a base of 24 points; the slider alone uses 26.
        /// </summary>
        public const float g_nDEFAULTHEIGHT_BUTTON = 24;
        public const float g_nDEFAULTHEIGHT_DATE = 24;
        public const float g_nDEFAULTHEIGHT_HEADER = 24;
        public const float g_nDEFAULTHEIGHT_CHECKBOX = 24;
        public const float g_nDEFAULTHEIGHT_COMBO = 24;
        public const float g_nDEFAULTHEIGHT_TEXT = 24;
        public const float g_nDEFAULTHEIGHT_SLIDER = 26;

        /// <summary>
        /// These two base heights are mutable static fields rather than consts, so other code can
        /// reassign them at run time. MandatoryHeight_Button and DefaultHeight_Textbox then pick up
        /// the new value on their next read. A const, by contrast, is baked into any assembly that
        /// references it.
        /// </summary>
        public static float g_nMANDATORYHEIGHT_BUTTON = 18;
        public static float g_nDEFAULTHEIGHT_TEXTBOX = 24;
        public static float DefaultHeight_Button { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_BUTTON); } }

        public static float DefaultHeight_Date { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_DATE); } }

        public static float DefaultHeight_Header { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_HEADER); } }

        public static float DefaultHeight_Checkbox { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_CHECKBOX); } }

        public static float DefaultHeight_Combo { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_COMBO); } }

        public static float DefaultHeight_Text { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_TEXT); } }

        public static float DefaultHeight_Slider { get { return (float)AppThemeImpl.Singleton.ScaleToFontScale(g_nDEFAULTHEIGHT_SLIDER); } }

        /// <summary>
        /// Produces a right-aligned, borderless, non-selectable, single-line label with a clear
        /// background and the theme's secondary text color. The frame has zero width and
        /// DefaultHeight_Textbox height, so the layout code must assign the width. MaxXMargin keeps
        /// the label pinned to its left edge when the superview resizes.
        /// </summary>
        public static TextField CreateLabel(String sLabel, bool fHasColon = true)
        {
            TextField oLabelView = new TextField
            {
                Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText),
                Bordered = false,
                Bezeled = false,
                Frame = new CGRect(0, 0, 0, DefaultHeight_Textbox),
                Selectable = false,
                Alignment = NSTextAlignment.Right,
                AutoresizingMask = NSViewResizingMask.MaxXMargin,
                TextColor = AppThemeImpl.Singleton.ShinyColorTextSecondary,
                BackgroundColor = NSColor.Clear
            };
            oLabelView.PaddingLeft = 0;
            // Turning off wrapping and enabling single-line mode keep long text on one line, so
            // the label never grows past its fixed height.
            oLabelView.Cell.Wraps = false;
            oLabelView.Cell.UsesSingleLineMode = true;

            // A null label becomes an empty string, so StringValue is never given null. The colon
            // is appended only to a non-empty label, so an empty label never shows a lone ":". For
            // example, "Name" becomes "Name:" by default, and stays "Name" when fHasColon is
            // false.
            oLabelView.StringValue = sLabel ?? String.Empty;
            if (!String.IsNullOrEmpty(sLabel) && fHasColon)
            {
                oLabelView.StringValue = sLabel + ":";
            }
            return oLabelView;
        }

        /// <summary>
        /// Instantiates the project's PopUpButton but returns it typed as NSPopUpButton. The popup
        /// has zero width and DefaultHeight_Combo height, WidthSizable lets it stretch with its
        /// container, and the control is layer-backed.
        /// </summary>
        public static NSPopUpButton CreateNSPopUpButton()
        {
            NSPopUpButton oPopup = new PopUpButton()
            {
                Frame = new CGRect(0, 0, 0, DefaultHeight_Combo),
                AutoresizingMask = NSViewResizingMask.WidthSizable,
                FocusRingType = NSFocusRingType.Exterior,
                Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText),
                WantsLayer = true
            };
            return oPopup;
        }

        /// <summary>
        /// Delegates to the parameterless overload and then reassigns the same font and frame that
        /// it already set.
        /// </summary>
        public static NSPopUpButton CreateNSPopUpButton(bool fHasLabel)
        {
            NSPopUpButton oPopup = CreateNSPopUpButton();
            oPopup.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oPopup.Frame = new CGRect(0, 0, 0, DefaultHeight_Combo);

            return oPopup;
        }

        /// <summary>
        /// Circular-bezel text button. The font is set before SizeToFit, so the fitted width
        /// accounts for the theme font's metrics; calling SizeToFit first would size the button for
        /// the default font.
        /// </summary>
        public static NSButton CreateAccessoryButton(String sLabel)
        {
            NSButton oButton = new NSButton
            {
                BezelStyle = NSBezelStyle.Circular,
                Title = sLabel
            };
            oButton.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oButton.FocusRingType = NSFocusRingType.Default;
            oButton.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oButton.SizeToFit();
            oButton.Bordered = true;
            oButton.WantsLayer = true;
            return oButton;
        }

        /// <summary>
        /// SetButtonType(Switch) turns the button into a checkbox. It runs before SizeToFit, so the
        /// fitted size includes the check box next to the title.
        /// </summary>
        public static NSButton CreateCheckBoxButton(String sLabel)
        {
            NSButton oButton = new NSButton
            {
                BezelStyle = NSBezelStyle.RoundRect,
                Title = sLabel
            };
            oButton.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oButton.FocusRingType = NSFocusRingType.Default;
            oButton.SetButtonType(NSButtonType.Switch);
            oButton.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oButton.SizeToFit();
            oButton.Bordered = true;
            oButton.WantsLayer = true;
            return oButton;
        }

        /// <summary>
        /// Standard rounded push button, themed and sized to its title in the same order as the
        /// other button helpers.
        /// </summary>
        public static NSButton CreateButton(String sLabel)
        {
            NSButton oButton = new NSButton
            {
                BezelStyle = NSBezelStyle.Rounded,
                Title = sLabel
            };
            oButton.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oButton.FocusRingType = NSFocusRingType.Default;
            oButton.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oButton.SizeToFit();
            oButton.Bordered = true;
            oButton.WantsLayer = true;
            return oButton;
        }

        /// <summary>
        /// Single-line secure field whose background color is copied from a freshly created
        /// NSTextField, so it matches a plain text field's default. Text color and font follow the
        /// theme's primary text settings.
        /// </summary>
        public static NSSecureTextField CreatePasswordField()
        {
            NSSecureTextField oTextField = new NSSecureTextField()
            {
                BackgroundColor = new NSTextField().BackgroundColor,                //hopefully pulled from the developer settings, as opposed to looking up a hard coded white color
                AutoresizingMask = NSViewResizingMask.WidthSizable,
            };
            oTextField.Cell.Wraps = false;      //word wrap the text, yes or no
            oTextField.TextColor = AppThemeImpl.Singleton.ShinyColorTextPrimary;
            oTextField.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oTextField.Cell.UsesSingleLineMode = true;
            return oTextField;
        }

        /// <summary>
        /// Starts from ElementFactory's text field and applies the theme font and primary text
        /// color. The field is selectable and stretches horizontally with WidthSizable.
        /// </summary>
        public static NSTextField CreateTextField()
        {
            NSTextField oTextField = ElementFactory.CreateTextField();
            oTextField.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oTextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oTextField.TextColor = AppThemeImpl.Singleton.ShinyColorTextPrimary;
            oTextField.Selectable = true;
            // On Big Sur or later only, the field gets 2 points of extra safe-area inset on the
            // left and the right; on earlier systems it keeps its default insets.
            if (MacVersion.IsBigSurOrHigher())
            {
                oTextField.AdditionalSafeAreaInsets = new NSEdgeInsets
                (
                    top: 0,
                    left: 2,
                    bottom: 0,
                    right: 2
                );
            }
            // The height is the larger of the scaled default and the field's intrinsic height,
            // read after the font is applied. For example, a default of 24 against an intrinsic
            // height of 22 gives 24, while an intrinsic height of 28 gives 28. A large font can
            // therefore enlarge the field but never shrink it below the default.
            oTextField.Frame = new CGRect(0, 0, 0, Math.Max(DefaultHeight_Textbox, oTextField.IntrinsicContentSize.Height));
            oTextField.Cell.UsesSingleLineMode = true;

            return oTextField;
        }

        /// <summary>
        /// Unlike CreateTextField, the height comes only from the intrinsic content size with no
        /// themed minimum, and the field has zero width until layout assigns one.
        /// </summary>
        public static TextFieldImage CreateImageTextField()
        {
            TextFieldImage oTextField = ElementFactory.CreateImageTextField();
            oTextField.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oTextField.Frame = new CGRect(0, 0, 0, oTextField.IntrinsicContentSize.Height);
            oTextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oTextField.Cell.UsesSingleLineMode = true;

            return oTextField;
        }

        /// <summary>
        /// The text view can grow vertically, and MinSize is set to its starting rect so it never
        /// shrinks below the Default_Multiline_Textbox height. Its width starts at 0 and is left
        /// for layout to set.
        /// </summary>
        public static TextView CreateMultilineTextView()
        {
            TextView oTextView = new TextView();
            CGRect rectStart = new CGRect(0, 0, 0, Default_Multiline_Textbox);
            oTextView.Frame = rectStart;
            oTextView.MinSize = rectStart.Size;
            oTextView.TextColor = AppThemeImpl.Singleton.ShinyColorTextPrimary;
            oTextView.VerticallyResizable = true;
            oTextView.FocusRingType = NSFocusRingType.Exterior;
            return oTextView;
        }


        /// <summary>
        /// Builds an 18-point-wide, borderless indicator that shows the "AlertInvalid" image from
        /// "FormImages.bin". It is created hidden, so the caller must unhide it to show it.
        /// MinXMargin keeps it anchored to the right edge when its container widens.
        /// </summary>
        public static NSButton CreateManadatoryButton()
        {
            NSButton oMandatoryButton = new NSButton();
            oMandatoryButton.Frame = new CGRect(0, 0, 18, MandatoryHeight_Button);
            oMandatoryButton.BezelStyle = NSBezelStyle.Rounded;
            oMandatoryButton.Image = FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "AlertInvalid");
            oMandatoryButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
            oMandatoryButton.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oMandatoryButton.Bordered = false;
            oMandatoryButton.Hidden = true;
            return oMandatoryButton;
        }

        /// <summary>
        /// The image is resized to 16×16 and marked as a template, which lets AppKit tint it to
        /// match the current appearance. The initial frame is a square of DefaultHeight_Button, but
        /// SizeToFit afterwards recomputes the final size from the image and the inline bezel.
        /// </summary>
        public static NSButton CreateAccessoryButton(NSImage aImage)
        {
            aImage = Image.Resize(aImage, new CGSize(16, 16));
            aImage.Template = true;
            NSButton oButton = new NSButton(new CGRect(0, 0, DefaultHeight_Button, DefaultHeight_Button))
            {
                Image = aImage
            };
            oButton.AutoresizingMask = NSViewResizingMask.WidthSizable;
            oButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
            oButton.Font = AppThemeImpl.Singleton.GetFont(AppThemeFonts.BasicText);
            oButton.BezelStyle = NSBezelStyle.Inline;
            oButton.SizeToFit();
            oButton.Bordered = true;
            return oButton;
        }

        /// <summary>
        /// Same panel-binding pattern as the other Add* methods. The label is set before
        /// AddComponent, so the panel receives a component that is already configured.
        /// </summary>
        public virtual FormCalcPadComponent AddCalcPadComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormCalcPadComponentImpl oCalcPadComponent = new FormCalcPadComponentImpl(oPanel);
            oCalcPadComponent.Label = sLabel;
            oPanel.AddComponent(oCalcPadComponent);

            return oCalcPadComponent;
        }

        /// <summary>
        /// Banner components take no label and are registered with the panel right after
        /// construction.
        /// </summary>
        public FormBannerComponent AddBannerComponent(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormBannerComponent oBannerComponent = new FormBannerComponentImpl(oPanel);
            oPanel.AddComponent(oBannerComponent);

            return oBannerComponent;
        }

        /// <summary>
        /// The button's own text goes to the constructor, and the row label is assigned separately.
        /// </summary>
        public virtual FormButtonComponent AddButtonComponent(FormPanel aPanel, String sLabel, String sButtonText)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormButtonComponentImpl oButtonComponent = new FormButtonComponentImpl(sButtonText, oPanel);
            oButtonComponent.Label = sLabel;
            oPanel.AddComponent(oButtonComponent);

            return oButtonComponent;
        }

        public virtual FormSelectorComponent AddSelectorComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormSelectorComponentImpl oSelectorComponent = new FormSelectorComponentImpl(oPanel);
            oSelectorComponent.Label = sLabel;
            oPanel.AddComponent(oSelectorComponent);

            return oSelectorComponent;
        }

        /// <summary>
        /// The checkbox text goes to the constructor, while sLabel becomes the row label.
        /// </summary>
        public virtual FormCheckBoxComponent AddCheckBoxComponent(FormPanel aPanel, String sLabel, String sCheckBoxText)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormCheckBoxComponentImpl oCheckBoxComponent = new FormCheckBoxComponentImpl(sCheckBoxText, oPanel);
            oCheckBoxComponent.Label = sLabel;
            // If the panel has a CheckBoxGroupManager, the checkbox is registered with it and
            // marked as not responsible for its own layout, which leaves its positioning to the
            // group. The checkbox is added to the panel either way.
            if (oPanel.CheckBoxGroupManager != null)
            {
                oPanel.CheckBoxGroupManager.AddCheckBoxComponent(oCheckBoxComponent);
                oCheckBoxComponent.IsResponsibleForLayout = false;
            }
            oPanel.AddComponent(oCheckBoxComponent);

            return oCheckBoxComponent;
        }


        public virtual FormDateComponent AddDatePickerComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormDateComponentImpl oDateComponent = new FormDateComponentImpl(oPanel);
            oDateComponent.Label = sLabel;
            oPanel.AddComponent(oDateComponent);

            return oDateComponent;
        }

        public virtual FormDecimalComponent AddDecimalComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormDecimalComponentImpl oDecimalComponent = new FormDecimalComponentImpl(oPanel);
            oDecimalComponent.Label = sLabel;
            oPanel.AddComponent(oDecimalComponent);

            return oDecimalComponent;
        }

        /// <summary>
        /// Constructs the file picker with the same FormAccessory value that the folder picker
        /// below uses.
        /// </summary>
        public virtual FormFilePickerComponent AddFilePickerComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormFilePickerComponentImpl oFilePickerComponent = new FormFilePickerComponentImpl(FormAccessory.Folder, oPanel);
            oFilePickerComponent.Label = sLabel;
            oPanel.AddComponent(oFilePickerComponent);

            return oFilePickerComponent;
        }

        public virtual FormFolderPickerComponent AddFolderPickerComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormFolderPickerComponent oFolderPickerComponent = new FormFolderPickerComponentImpl(FormAccessory.Folder, oPanel);
            oFolderPickerComponent.Label = sLabel;
            oPanel.AddComponent(oFolderPickerComponent);

            return oFolderPickerComponent;
        }

        /// <summary>
        /// Save-file component bound to the panel; apart from the label it gets no extra setup
        /// here.
        /// </summary>
        public virtual FormFileSaveComponent AddFileSaveComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormFileSaveComponent oFilePickerComponent = new FormFileSaveComponentImpl(oPanel);
            oFilePickerComponent.Label = sLabel;
            oPanel.AddComponent(oFilePickerComponent);

            return oFilePickerComponent;
        }

        /// <summary>
        /// Dividers are unlabeled and are returned as plain FormComponent, since the interface
        /// exposes no divider-specific type.
        /// </summary>
        public virtual FormComponent AddDivider(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormDividerComponentImpl oDividerComponent = new FormDividerComponentImpl(oPanel);
            oPanel.AddComponent(oDividerComponent);

            return oDividerComponent;
        }

        /// <summary>
        /// Avatar components take no label and need no setup beyond binding to the panel.
        /// </summary>
        public virtual FormAvatarComponent AddAvatarComponent(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormAvatarComponentImpl oAvatarComponentImpl = new FormAvatarComponentImpl(oPanel);
            oPanel.AddComponent(oAvatarComponentImpl);

            return oAvatarComponentImpl;
        }

        public FormNotificationComponent AddNotificationComponent(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormNotificationComponentImpl oNotificationComponenpt = new FormNotificationComponentImpl(oPanel);
            oPanel.AddComponent(oNotificationComponenpt);

            return oNotificationComponenpt;
        }

        /// <summary>
        /// Seek bar row built with the same construct, label and register sequence.
        /// </summary>
        public virtual FormSeekBarComponent AddSeekBarComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormSeekBarComponentImpl oSeekBarComponent = new FormSeekBarComponentImpl(oPanel);
            oSeekBarComponent.Label = sLabel;
            oPanel.AddComponent(oSeekBarComponent);

            return oSeekBarComponent;
        }

        public virtual FormListBoxComponent AddListBoxComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormListBoxComponent oListBoxComponent = new FormListBoxComponentImpl(oPanel);
            oListBoxComponent.Label = sLabel;
            oPanel.AddComponent(oListBoxComponent);

            return oListBoxComponent;
        }

        /// <summary>
        /// Multiline text is given a minimum of 3 lines before it is added to the panel.
        /// </summary>
        public virtual FormTextComponent AddMultilineTextComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormMultilineTextComponentImpl oTextComponent = new FormMultilineTextComponentImpl(oPanel);
            oTextComponent.Label = sLabel;
            oTextComponent.MinMultipleLines = 3;

            oPanel.AddComponent(oTextComponent);

            return oTextComponent;
        }

        /// <summary>
        /// Uses the same multiline implementation as AddMultilineTextComponent with the same 3-line
        /// minimum, but it takes no label and never assigns one.
        /// </summary>
        public virtual FormTextComponent AddTeletypeTextComponent(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormMultilineTextComponentImpl oTextComponent = new FormMultilineTextComponentImpl(oPanel);
            oTextComponent.MinMultipleLines = 3;

            oPanel.AddComponent(oTextComponent);

            return oTextComponent;
        }
        /// <summary>
        /// The static text is assigned after the component has been added to the panel, while the
        /// label is assigned both before and after registration.
        /// </summary>
        public virtual FormStaticComponent AddStaticComponent(FormPanel aPanel, String sLabel, String sText)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormStaticComponetImpl oStaticText = new FormStaticComponetImpl(oPanel);
            oStaticText.Label = sLabel;
            oPanel.AddComponent(oStaticText);
            oStaticText.Text = sText;
            oStaticText.Label = sLabel;
            return oStaticText;
        }

        /// <summary>
        /// With FormAccessory.None the component is built without an accessory. Any other value
        /// selects an icon from FormIconsSourceCollection, which is wrapped in an image accessory
        /// button through CreateAccessoryButton(NSImage).
        /// </summary>
        public virtual FormTextComponent AddTextComponent(FormPanel aPanel, String sLabel, FormTextInputMode nInputMode = FormTextInputMode.Text, FormAccessory aButtonImageEnum = FormAccessory.None)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            if (aButtonImageEnum == FormAccessory.None)
            {
                return _AddTextComponent(oPanel, sLabel, null, nInputMode);
            }
            else
            {
                NSButton oButton = CreateAccessoryButton(FormIconsSourceCollection.Singleton.GetImage(aButtonImageEnum));
                return _AddTextComponent(oPanel, sLabel, oButton, nInputMode);
            }
        }

        /// <summary>
        /// The accessory button is re-anchored to the right edge, resized to fit, and added
        /// directly as a subview of the panel's FormView before the component is constructed around
        /// it. The view hierarchy therefore already holds the button when the component receives
        /// it.
        /// </summary>
        private FormTextComponent _AddTextComponent(FormPanel aPanel, String sLabel, NSButton aAccessoryButton, FormTextInputMode nInputMode)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;
            FormTextComponentImpl oTextComponent;
            if (aAccessoryButton == null)
            {
                oTextComponent = new FormTextComponentImpl(oPanel);
            }
            else
            {
                aAccessoryButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
                aAccessoryButton.SizeToFit();
                oPanel.FormView.AddSubview(aAccessoryButton);
                oTextComponent = new FormTextComponentImpl(aAccessoryButton, oPanel);
            }

            // Input mode and label are set before AddComponent, so the panel registers a fully
            // configured component.
            oTextComponent.InputMode = nInputMode;
            oTextComponent.Label = sLabel;
            oPanel.AddComponent(oTextComponent);

            return oTextComponent;
        }


        /// <summary>
        /// Plain password row with no accessory and no extra setup beyond binding and labeling.
        /// </summary>
        public virtual FormPasswordComponent AddPasswordComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormPasswordComponentImpl oPasswordComponent = new FormPasswordComponentImpl(oPanel);
            oPasswordComponent.Label = sLabel;

            oPanel.AddComponent(oPasswordComponent);

            return oPasswordComponent;
        }

        /// <summary>
        /// The accessory choice goes straight to the revealer's constructor; this factory does not
        /// build any button for it.
        /// </summary>
        public virtual FormPasswordRevealerComponent AddPasswordRevealerComponent(FormPanel aPanel, String sLabel, FormAccessory nAccessory = FormAccessory.None)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormPasswordRevealerComponentImpl oPasswordComponent = new FormPasswordRevealerComponentImpl(nAccessory, oPanel);
            oPasswordComponent.Label = sLabel;

            oPanel.AddComponent(oPasswordComponent);

            return oPasswordComponent;
        }

        /// <summary>
        /// The header text goes to the constructor rather than to the Label property used by the
        /// other components.
        /// </summary>
        public virtual FormComponent AddHeader(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormHeaderComponentImpl oFormHeaderComponent = new FormHeaderComponentImpl(sLabel, oPanel);
            oPanel.AddComponent(oFormHeaderComponent);

            return oFormHeaderComponent;
        }

        /// <summary>
        /// The form-level alignment is converted to AppKit's enum first. The text is passed to the
        /// constructor and then assigned again through Text, and the component is added in a
        /// disabled state.
        /// </summary>
        public virtual FormComponent AddSmallText(FormPanel aPanel, String sText, FormTextAlignment nAlignment)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            NSTextAlignment nMacAlignment = ConvertAlignment(nAlignment);
            FormTextImpl oSmallText = new FormTextImpl(sText, nMacAlignment, oPanel);
            oSmallText.Text = sText;
            oSmallText.Enabled = false;

            oPanel.AddComponent(oSmallText);

            return oSmallText;
        }

        /// <summary>
        /// Action button components are created without a label and registered immediately.
        /// </summary>
        public virtual FormActionButtonComponent AddActionButtonComponent(FormPanel aPanel)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormActionButtonComponentImpl oActionButtonComponent = new FormActionButtonComponentImpl(oPanel);
            oPanel.AddComponent(oActionButtonComponent);

            return oActionButtonComponent;
        }

        /// <summary>
        /// The accessory value is forwarded to the QR image component's constructor, and it
        /// defaults to None.
        /// </summary>
        public virtual FormQRImageComponent AddQRImageComponent(FormPanel aPanel, FormAccessory nFormAccessory = FormAccessory.None)
        {
            FormPanelImpl oPanel = aPanel as FormPanelImpl;

            FormQRImageComponentImpl oQRImageComponent = new FormQRImageComponentImpl(nFormAccessory, oPanel);
            oPanel.AddComponent(oQRImageComponent);

            return oQRImageComponent;
        }

        /// <summary>
        /// A direct cast is used here instead of `as`, so a panel that is not a FormPanelImpl
        /// throws InvalidCastException at this line.
        /// </summary>
        public FormImageSelectorComponent AddImageSelectorComponent(FormPanel aPanel, String sLabel)
        {
            FormPanelImpl oPanel = (FormPanelImpl)aPanel;
            FormImageSelectorComponentImpl oImageSelector = new FormImageSelectorComponentImpl(oPanel);
            oImageSelector.Label = sLabel;
            oPanel.AddComponent(oImageSelector);

            return oImageSelector;
        }

        /// <summary>
        /// Maps the three known form alignments one-to-one. Any other value, such as an integer
        /// cast to FormTextAlignment, falls through the switch and keeps the Left default.
        /// </summary>
        public static NSTextAlignment ConvertAlignment(FormTextAlignment nAlignment)
        {
            NSTextAlignment nMacAlignment = NSTextAlignment.Left;
            switch (nAlignment)
            {
                case FormTextAlignment.Left:
                    nMacAlignment = NSTextAlignment.Left;
                    break;
                case FormTextAlignment.Center:
                    nMacAlignment = NSTextAlignment.Center;
                    break;
                case FormTextAlignment.Right:
                    nMacAlignment = NSTextAlignment.Right;
                    break;
            }
            return nMacAlignment;
        }


    }

}
