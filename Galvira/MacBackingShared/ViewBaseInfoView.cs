/*
 * Builds a rounded, layer-backed horizontal banner: an info icon and a wrapping label on the
 * leading side, and a text button on the trailing side. Its colors and insets follow Severity, and
 * _ReloadTheme reapplies them from a severity convertor once at construction and again whenever
 * the value changes. Title and ButtonTitle write straight through to the label and the button, and
 * an empty button title hides the button.
 */
using AppKit;

using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.FinModel;
using CoreGraphics;

namespace Galvira.MacBackingShared
{
   public class ViewBaseInfoView : NSStackView
   {
      private NSButton m_aInfoButton;
      private NSTextField m_aInfoTextField;
      private NSImageView m_aInfoImageView;
      private ModelNotificationSeverity m_nServerity;

      public ViewBaseInfoView()
      {
         Distribution = NSStackViewDistribution.GravityAreas;
         UserInterfaceLayoutDirection = NSUserInterfaceLayoutDirection.LeftToRight;
         Orientation = NSUserInterfaceLayoutOrientation.Horizontal;
         Spacing = 8;
         // The layer must exist before CornerRadius, and later the background color, are set on
         // it.
         WantsLayer = true;
         Layer.CornerRadius = 4;
         EdgeInsets = new NSEdgeInsets(8, 16, 8, 16);

         // Add icon to undesrtand more expert way
         m_aInfoImageView = new NSImageView();
         // _ReloadTheme replaces this image at the end of the constructor, using the severity's
         // text color.
         m_aInfoImageView.Image = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Info, AppTheme.Singleton.ShinyMessageWarnTextColor);
         // Maximum resistance keeps the icon and the button at full width, so the label is the one
         // that gives up space.
         m_aInfoImageView.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
         AddView(m_aInfoImageView, NSStackViewGravity.Leading);

         // Add descrptive text
         m_aInfoTextField = ElementFactory.CreateMultiLineLabel(string.Empty);
         m_aInfoTextField.Alignment = NSTextAlignment.Left;
         AddView(m_aInfoTextField, NSStackViewGravity.Leading);

         // Add button for reset
         m_aInfoButton = ElementFactory.CreateTextButton("Reset");
         m_aInfoButton.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
         AddView(m_aInfoButton, NSStackViewGravity.Trailing);

         // Applies the default severity's colors and insets, overwriting the initial icon and
         // insets set above.
         _ReloadTheme();
      }

      public ModelNotificationSeverity Severity
      {
         get
         {
            return m_nServerity;
         }
         set
         {
            // Assigning the current value again does nothing.
            if (m_nServerity != value)
            {
               m_nServerity = value;
               _ReloadTheme();
            }
         }
      }

      private void _ReloadTheme()
      {
         ModelNotificationSeverityConvertor<NSColor> aConvertor = new ModelNotificationSeverityConvertor<NSColor>(m_nServerity, AppTheme.Singleton);

         // Hint keeps only the vertical insets of 8; every other severity also gets 16 on the left
         // and right.
         if (m_nServerity == ModelNotificationSeverity.Hint)
         {
            EdgeInsets = new NSEdgeInsets(8, 0, 8, 0);
         }
         else
         {
            EdgeInsets = new NSEdgeInsets(8, 16, 8, 16);
         }

         m_aInfoImageView.Image = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Info, aConvertor.TextColor);
         m_aInfoTextField.TextColor = aConvertor.TextColor;
         // A null background from the convertor falls back to a clear layer.
         Layer.BackgroundColor = aConvertor.BackgroundColor == null ? NSColor.Clear.CGColor : aConvertor.BackgroundColor.CGColor;
      }

      public string Title
      {
         get
         {
            return m_aInfoTextField.StringValue;
         }
         set
         {
            m_aInfoTextField.StringValue = value ?? string.Empty;
         }
      }

      public string ButtonTitle
      {
         get
         {
            return m_aInfoButton.Title;
         }
         set
         {
            m_aInfoButton.Title = value ?? string.Empty;
            // A null or empty value hides the button; null is stored as an empty title.
            m_aInfoButton.Hidden = string.IsNullOrEmpty(value);
         }
      }
   }
}
