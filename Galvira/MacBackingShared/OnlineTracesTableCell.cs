/*
 * Shows one online trace as a table cell view: an optional status icon on the left, the trace
 * title, and a smaller date and time line below it. SetItem fills the subviews and marks the view
 * for layout. Layout then places them from the icon's size and the current frame, so the text
 * moves right only when an icon is present.
 */
using System.Runtime.InteropServices;

using AppKit;
using CoreGraphics;

using Galvira.BankingForms;
using Galvira.FinModel;

using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
   public sealed class OnlineTracesTableCell : NSView
   {
      static NFloat VMARGIN = 4;
      static NFloat HMARGIN = 4;
      static NFloat HTextField = 22;
      static NFloat HSubtitleTextField = 16;
      /// <summary>
      /// 16 + 22 + 2 * 4 = 46: the subtitle band, the title band, and a margin below and above.
      /// </summary>
      public static NFloat CELLHEIGHT = HSubtitleTextField + HTextField + 2f * VMARGIN;

      NSImageView m_aImageView;

      NSTextField m_aTitleField;
      NSTextField m_aDateField;

      public OnlineTracesTableCell()
      {
         m_aImageView = new NSImageView();
         AddSubview(m_aImageView);

         m_aTitleField = CreateTextField();
         AddSubview(m_aTitleField);


         m_aDateField = CreateSubtitleTextField();
         AddSubview(m_aDateField);
      }

      public void SetItem(OnlineTrace aTrace)
      { 
         m_aImageView.Image = OnlineDocketCell.GetImage(aTrace.DocketItems.WorstIcon);
         // The icon is hidden when there is none, and Layout then starts the text at the plain 8
         // inset.
         m_aImageView.Hidden = m_aImageView.Image == null;
         m_aTitleField.StringValue = aTrace.Title;

         // Uses the current culture's formats: a short date, a space, then the long time.
         string sDateField = aTrace.TimeStamp.ToShortDateString() + " " + aTrace.TimeStamp.ToLongTimeString();
         m_aDateField.StringValue = sDateField;

         // The icon may have changed size or disappeared, and that moves the text fields, so
         // layout must run again.
         NeedsLayout = true;
      }

      private NSTextField CreateTextField()
      {
         NSTextField aTextField = new NSTextField
         {
            StringValue = string.Empty,
            Selectable = false,
            Editable = false,
            Bordered = false,
            BackgroundColor = NSColor.Clear
         };

         aTextField.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
         return aTextField;
      }

      private NSTextField CreateSubtitleTextField()
      {
         NSTextField aTextField = new NSTextField
         {
            StringValue = string.Empty,
            Selectable = false,
            Editable = false,
            Bordered = false,
            BackgroundColor = NSColor.Clear,
            Font = AppTheme.Singleton.GetFont(AppThemeFonts.MediumSmall),
            TextColor = AppTheme.Singleton.ShinyColorTextSecondary
         };

         aTextField.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
         return aTextField;
      }

      public override void Layout()
      {
         base.Layout();

         // This is the left inset for the text; with a 16-wide icon it grows to 8 + 16 + 8 = 32.
         NFloat fmargin = 8;

         if (m_aImageView.Image != null)
         {
            // The icon sits at x = 0 at its natural size and is centered vertically.
            m_aImageView.Frame = new CGRect(
               0,
               Frame.Height / 2 - m_aImageView.Image.Size.Height / 2,
               m_aImageView.Image.Size.Width, 
               m_aImageView.Image.Size.Height);

            fmargin += m_aImageView.Image.Size.Width + 8;
         }

         // Both fields run from fmargin to HMARGIN short of the right edge.
         m_aTitleField.SetFrameSize(
            new CGSize(
               Frame.Width - fmargin - HMARGIN,
               HTextField));
         m_aTitleField.SetFrameOrigin(new CGPoint(fmargin, VMARGIN + HSubtitleTextField -4)); // Remove the extra height on the title and align the bottom
         // In the default unflipped coordinates the date line sits at the bottom, from y = 4 to
         // 20, and the title above it starts at y = 16.
         m_aDateField.SetFrameOrigin(new CGPoint(fmargin, VMARGIN));
         m_aDateField.SetFrameSize(
            new CGSize(
               Frame.Width - fmargin - HMARGIN,
               HSubtitleTextField));
      }
   }
}
