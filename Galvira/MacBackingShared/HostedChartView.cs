/*
 * Draws a bold primary title and a smaller secondary title, each centered, in bands at the bottom
 * of the view, and can host one extra subview pinned to the top center. MONTHHEIGHT gives the
 * total height of the two text bands, so other code can size the view from it. Setting
 * AdditionalView swaps the hosted subview and calls Layout, which positions it. DrawRect reads the
 * title fields and AppTheme on every draw and measures and centers each string through DrawString.
 */
using AppKit;
using Foundation;

using Galvira.AppBase;
using CoreGraphics;

namespace Galvira.MacBackingShared
{
   public sealed class HostedChartView : NSView
   {
      const int MARGINBOTTOM = 4;
      const int MONTHTEXTHEIGHT = 18;
      const int YEAYTEXTHEIGHT = 14;
      const int TEXTPADDING = -2;
      /// <summary>
      /// Evaluates to 4 + 18 + 14 - (-2) = 38.
      /// </summary>
      public const int MONTHHEIGHT = MARGINBOTTOM + MONTHTEXTHEIGHT + YEAYTEXTHEIGHT - TEXTPADDING;

      string m_aPrimaryField;
      string m_aSecondaryField;
      NSView m_aAdditionalView;

      public HostedChartView()
      {
      }

      public string PrimaryTitle
      {
         get
         {
            return m_aPrimaryField;
         }
         set
         {
            m_aPrimaryField = value ?? string.Empty;
         }
      }

      public string SecondaryTitle
      {
         get
         {
            return m_aSecondaryField;
         }
         set
         {
            m_aSecondaryField = value ?? string.Empty;
         }
      }

      public NSView AdditionalView
      {
         get
         {
            return m_aAdditionalView;
         }
         set
         {
            // The previous view is detached first, so only one hosted view stays a subview;
            // assigning the same view again removes it and then adds it back.
            if (m_aAdditionalView != null)
            {
               m_aAdditionalView.RemoveFromSuperview();
            }
            m_aAdditionalView = value;
            if (m_aAdditionalView != null)
            {
               AddSubview(m_aAdditionalView);
            }
            Layout();
         }
      }

      public override void Layout()
      {
         // Required for StackView arrange subview recalculation.
         base.Layout();

         if (m_aAdditionalView != null)
         {
            // The class does not override IsFlipped, so y counts up from the bottom, and
            // Frame.Height minus the view's height puts it flush with the top edge. For example, a
            // 60-wide view in a 200-wide frame gets x = 70.
            m_aAdditionalView.Frame = new CGRect(
               Frame.Width / 2 - m_aAdditionalView.Bounds.Width / 2,
               (Frame.Height) - (m_aAdditionalView.Frame.Height),
               m_aAdditionalView.Frame.Width,
               m_aAdditionalView.Frame.Height);
         }
      }

      public override void DrawRect(CGRect dirtyRect)
      {
         base.DrawRect(dirtyRect);
         NSColor aPrimaryColor = AppTheme.Singleton.ShinyColorTextPrimary;
         NSColor aSecondaryColor = AppTheme.Singleton.ShinyColorTextSecondary;

         // The secondary band starts at y = 4 + 18 - 2 = 20, which is two below the top of the
         // primary band (4 to 22).
         DrawString(m_aSecondaryField ?? string.Empty, AppTheme.Singleton.GetFont(AppThemeFonts.MediumSmall),
            aSecondaryColor, new CGRect(0, MARGINBOTTOM + MONTHTEXTHEIGHT + TEXTPADDING, Frame.Width, YEAYTEXTHEIGHT));
         DrawString(m_aPrimaryField ?? string.Empty, AppTheme.Singleton.GetFont(AppThemeFonts.BigBold), aPrimaryColor,
            new CGRect(0, MARGINBOTTOM, Frame.Width, MONTHTEXTHEIGHT));
      }

      private void DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
      {
         // FromObjectsAndKeys takes objects first, so the font and color become the values, keyed
         // by the Font and ForegroundColor attribute keys.
         NSObject[] aKeys = new NSObject[] { aFont, aColor };
         NSObject[] aValues = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };
         NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(aKeys, aValues);

         NSString aString = new NSString(sMessage);
         // The string is measured against a 9999 by 9999 box so that its size is effectively
         // unconstrained.
         CGRect aBounds = aString.BoundingRectWithSize(new CGSize(9999f, 9999f), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);

         // The string is centered horizontally in aRect, but it keeps aRect's y and its own
         // measured height, so the text starts at the bottom of its band.
         CGRect aMessageBounds = new CGRect(aRect.Location.X + (aRect.Width - aBounds.Width) / 2, aRect.Location.Y, aBounds.Size.Width, aBounds.Size.Height);
         aString.DrawInRect(aMessageBounds, aAttributes);
      }
   }
}
