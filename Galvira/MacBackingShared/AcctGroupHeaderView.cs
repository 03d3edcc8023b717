/*
 * Draws a 64-point-high list header for an account group. It shows an optional card image at the
 * left, a title line and a subtitle line beside it, and optionally a drop-down marker at the lower
 * right. The view keeps the group and paints it through the public static DrawInView, which can
 * also paint this layout into another view's bounds with the marker switched on. DrawString
 * measures each string and then draws it at the origin it is given.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.MacBackingShared;

using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

public class AcctGroupHeaderView : NSView
{
   // PRIVATE DATA
   //
   private AcctGroup m_aGroup;

   /// <summary>
   /// Margin used around the image, between the image and the text, and around the drop-down
   /// marker.
   /// </summary>
   private static nfloat PADDING = 8f;
   /// <summary>
   /// 8 + 48 + 8 = 64 points, which leaves a 48-point row with padding above and below; the
   /// constructor uses it as the frame height.
   /// </summary>
   public static nfloat HEIGHT = PADDING + 48f + PADDING;


   // CREATION
   
   public AcctGroupHeaderView(
      AcctGroup aGroup,
      nfloat fWidth) : base(new CGRect(0, 0, fWidth, HEIGHT))
   {
      m_aGroup = aGroup;
      // Only the primary text goes into the label, although the secondary text is also drawn.
      AccessibilityLabel = aGroup.ListPrimaryText;   // the text it draws
   }

   /// <summary>
   /// Flipped coordinates put the origin at the top-left, so every y offset in DrawInView is
   /// measured down from the top edge.
   /// </summary>
   public override bool IsFlipped => true;
   
   // EVENTS

   public override void DrawRect(CGRect dirtyRect)
   {
      base.DrawRect(dirtyRect);
      // Passing false means the view's own header never shows the drop-down marker.
      AcctGroupHeaderView.DrawInView(this, m_aGroup, false);
   }
   
   // METHODS

   public static void DrawInView(NSView inView, AcctGroup aGroup,
      bool fShowDropDown)
   {
      // A card image is looked up only when the group names an icon; otherwise the left slot stays
      // empty and text starts at PADDING.
      bool fCardIcon = !string.IsNullOrEmpty(aGroup.AcctIconName);
      var image = (fCardIcon ? FinModelImages.GetCard(FormIconsSourceCollection.Singleton,
         aGroup.AcctIconName) : null);
      if (fShowDropDown)
      {
         var icondropdown = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown)
            .Resize(new CGSize(18f, 18f));
         // Anchored to the bottom-right corner: an 18-point marker in a 64-point-high view is
         // drawn at y = 64 − 18 − 8 = 38, and x = width − 26.
         icondropdown.Draw(
            new CGRect(
               inView.Frame.Width - icondropdown.Size.Width - PADDING,
               inView.Frame.Height - icondropdown.Size.Height - PADDING,
               icondropdown.Size.Width,
               icondropdown.Size.Height),
            new CGRect(0, 0, icondropdown.Size.Width, icondropdown.Size.Height),
            NSCompositingOperation.SourceOver,
            1,
            true,
            null);
      }

      nfloat xText = PADDING;
      if (fCardIcon)
      {
         image.Draw(
            new CGRect(
               PADDING,
               PADDING,
               image.Size.Width,
               image.Size.Height),
            new CGRect(0, 0, image.Size.Width, image.Size.Height),
            NSCompositingOperation.SourceOver,
            1,
            true,
            null);
         // Text moves right past the image plus one more padding; a 48-wide image moves it from x
         // = 8 to x = 64.
         xText += image.Size.Width + PADDING;
      }

      // DRAW TEXT

      DrawString(aGroup.ListPrimaryText,
         AppTheme.Singleton.GetFont(AppThemeFonts.ListTitle),
         AppTheme.Singleton.ShinyColorTextPrimary,
         new CGRect(
            xText,
            PADDING,
            inView.Frame.Width,
            18
            ));

      // Subtitle sits at y = 14 + 8 + 6 = 28, below the title; a null secondary text draws as
      // nothing.
      DrawString(aGroup.ListSecondaryText ?? string.Empty,
         AppTheme.Singleton.GetFont(AppThemeFonts.ListSubtitle),
         AppTheme.Singleton.ShinyColorTextSecondary,
         new CGRect(
            xText,
            14 + PADDING + 6,
            inView.Frame.Width,
            14
            ));
   }

   static void DrawString(string sMessage, NSFont aFont, NSColor aColor,
      CGRect aRect)
   {
      // Font and colour form the attribute dictionary used for both measuring and drawing.
      var objectsAndKeys = new NSObject[] { aFont, aColor };
      var dict = NSDictionary.FromObjectsAndKeys(objectsAndKeys,
         new NSObject[] { NSStringAttributeKey.Font,
            NSStringAttributeKey.ForegroundColor });

      NSString ss = new NSString(sMessage);
      var boundingBox = ss.BoundingRectWithSize(
         new CGSize(9999, 9999), // Size der Textbox, vergrößere bei Bedarf
         NSStringDrawingOptions.UsesLineFragmentOrigin,
         dict
      );
      // Only the origin of aRect is used; width and height come from the text measured against a
      // 9999 × 9999 bound, so the passed widths and heights do not clip the text.
      var box2 = new CGRect(aRect.Location.X, aRect.Location.Y,
         boundingBox.Size.Width, boundingBox.Size.Height);
      ss.DrawInRect(box2, dict);
   }
}
