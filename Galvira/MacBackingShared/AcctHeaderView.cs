/*
 * Draws a 64-point-high header row for a single account. It shows the account's image at the left,
 * the account name and info string beside it, and optionally a drop-down marker at the lower
 * right. Unlike the group header, the image is always fetched and drawn, so the text always starts
 * after it. Both text colours switch to a disabled variant when the account is a ghost. The view
 * holds the account and paints through the private static _DrawInView, which calls DrawString for
 * each line.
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

public class AcctHeaderView : NSView
{
   // PRIVATE DATA
   //
   private Acct m_aAcct;

   /// <summary>
   /// Margin around the image, between the image and the text, and around the marker.
   /// </summary>
   private static nfloat PADDING = 8f;
   /// <summary>
   /// 8 + 48 + 8 = 64 points, which is used as the frame height.
   /// </summary>
   public static nfloat HEIGHT = PADDING + 48f + PADDING;


   // CREATION
   
   public AcctHeaderView(
      Acct aAcct,
      nfloat fWidth) : base(new CGRect(0, 0, fWidth, HEIGHT))
   {
      m_aAcct = aAcct;
      // The label joins the primary and secondary list texts with a space, while the drawn strings
      // are AcctName and AcctInfoDisplayString.
      AccessibilityLabel = aAcct.ListPrimaryText + " " + aAcct.ListSecondaryText;   // the texts it draws
   }

   /// <summary>
   /// Flipped, so y offsets count down from the top edge.
   /// </summary>
   public override bool IsFlipped => true;
   
   // EVENTS

   public override void DrawRect(CGRect dirtyRect)
   {
      base.DrawRect(dirtyRect);
      // False keeps the drop-down marker off in the view's own drawing.
      _DrawInView(this, m_aAcct, false);
   }
   
   // METHODS

   static void _DrawInView(NSView inView, Acct aAcct, bool fShowDropDown)
   {
      // There is no null or empty check here; the image's width sets where both text lines start.
      var image = FinModelImages.GetImage(FormIconsSourceCollection.Singleton, aAcct);
      if (fShowDropDown)
      {
         var icondropdown = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown)
            .Resize(new CGSize(18f, 18f));
         // Bottom-right corner: with height 64 the marker's top is at 64 − 18 − 8 = 38.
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
      
      // A ghost account dims both the title and the subtitle colours.
      var colorPrimary = aAcct.IsGhost
         ? AppTheme.Singleton.ShinyColorTextPrimary.ThemeDisabled()
         : AppTheme.Singleton.ShinyColorTextPrimary;
      var colorSecondary = aAcct.IsGhost ? AppTheme.Singleton.ShinyColorTextSecondary.ThemeDisabled()
         : AppTheme.Singleton.ShinyColorTextSecondary;

      // DRAW TEXT

      DrawString(aAcct.AcctName,
         AppTheme.Singleton.GetFont(AppThemeFonts.ListTitle),
         colorPrimary,
         new CGRect(
            PADDING + image.Size.Width + PADDING,
            PADDING,
            inView.Frame.Width,
            18
            ));

      // Subtitle at y = 14 + 8 + 6 = 28; a null info string draws as empty.
      DrawString(aAcct.AcctInfoDisplayString ?? string.Empty,
         AppTheme.Singleton.GetFont(AppThemeFonts.ListSubtitle),
         colorSecondary,
         new CGRect(
            PADDING + image.Size.Width + PADDING,
            14 + PADDING + 6,
            inView.Frame.Width,
            14
            ));
   }

   static void DrawString(string sMessage, NSFont aFont, NSColor aColor,
      CGRect aRect)
   {
      // The same attributes are used to measure and to draw, so the box fits the rendered text.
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
      // The origin comes from aRect and the size from the measured text; the rect's 18 or 14
      // height and view width are ignored.
      var box2 = new CGRect(aRect.Location.X, aRect.Location.Y,
         boundingBox.Size.Width, boundingBox.Size.Height);
      ss.DrawInRect(box2, dict);
   }
}
