// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>Drawing functions: nothing is drawn.</summary>
	public static class NSGraphics
	{
		public static void RectFill(CGRect rect) { }
		public static void RectFill(CGRect rect, NSCompositingOperation op) { }
		public static void FrameRect(CGRect rect) { }
		public static void FrameRectWithWidth(CGRect rect, nfloat frameWidth) { }
		public static void FrameRectWithWidthUsingOperation(CGRect rect, nfloat frameWidth, NSCompositingOperation op) { }
	}

	public class NSGraphicsContext : NSObject
	{
		static NSGraphicsContext s_aCurrent = new NSGraphicsContext();

		/// <summary>Always a context (that draws nothing).</summary>
		public static NSGraphicsContext CurrentContext { get => s_aCurrent; set => s_aCurrent = value ?? new NSGraphicsContext(); }
		public static void GlobalSaveGraphicsState() { }
		public static void GlobalRestoreGraphicsState() { }

		public CGContext CGContext { get; } = new CGContext();
		public CGContext GraphicsPort => CGContext;
		public bool ShouldAntialias { get; set; } = true;
		public NSCompositingOperation CompositingOperation { get; set; } = NSCompositingOperation.SourceOver;
		/// <summary>
		/// Always false here, whereas AppKit reports whether the context's coordinate system is
		/// flipped.
		/// </summary>
		public bool IsFlipped => false;
		/// <summary>
		/// Saves no state, unlike AppKit, where RestoreGraphicsState brings back the clip and other
		/// settings that SaveGraphicsState pushed.
		/// </summary>
		public void SaveGraphicsState() { }
		public void RestoreGraphicsState() { }
		public void FlushGraphics() { }
	}

	public class NSBezierPath : NSObject
	{
		public NSBezierPath() { }
		/// <summary>
		/// Only FromRect, FromOvalInRect, FromRoundedRect and AppendPathWithRect set Bounds;
		/// MoveTo, LineTo and arcs leave it unchanged, while AppKit's bounds cover every point
		/// added to the path.
		/// </summary>
		public CGRect Bounds { get; private set; }
		public nfloat LineWidth { get; set; } = 1;
		nfloat[] m_vLineDash = new nfloat[0];
		public void SetLineDash(nfloat[] pattern, nfloat phase) { m_vLineDash = (nfloat[])(pattern ?? new nfloat[0]).Clone(); }

		public static nfloat DefaultLineWidth { get; set; } = 1;
		public static NSBezierPath FromRect(CGRect rect) => new NSBezierPath { Bounds = rect };
		public static NSBezierPath FromOvalInRect(CGRect rect) => new NSBezierPath { Bounds = rect };
		public static NSBezierPath FromRoundedRect(CGRect rect, nfloat xRadius, nfloat yRadius) => new NSBezierPath { Bounds = rect };
		public static void FillRect(CGRect rect) { }
		public static void StrokeRect(CGRect rect) { }
		public static void StrokeLine(CGPoint point1, CGPoint point2) { }

		public void MoveTo(CGPoint point) { }
		public void LineTo(CGPoint point) { }
		public void AppendPathWithArc(CGPoint point1, CGPoint point2, nfloat radius) { }
		public void ClosePath() { }
		public void AppendPathWithRect(CGRect rect) => Bounds = Bounds.IsEmpty ? rect : CGRect.Union(Bounds, rect);
		public void Fill() { }
		public void Stroke() { }
		public void AddClip() { }
		public void SetClip() { }
		/// <summary>
		/// Tests the bounding rectangle, so a point in the corner outside an oval still counts as
		/// inside, while AppKit tests the path's filled area.
		/// </summary>
		public bool Contains(CGPoint point) => Bounds.Contains(point);
	}

	public class NSParagraphStyle : NSObject
	{
		public static NSParagraphStyle Default { get; } = new NSParagraphStyle();
		public static NSParagraphStyle DefaultParagraphStyle => Default;

		public NSParagraphStyle() { }
		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;
		public virtual nfloat LineSpacing { get; set; }
		public virtual nfloat ParagraphSpacing { get; set; }
		public virtual nfloat FirstLineHeadIndent { get; set; }
		public virtual nfloat HeadIndent { get; set; }
		public virtual nfloat TailIndent { get; set; }
		public virtual nfloat MinimumLineHeight { get; set; }
		public virtual nfloat MaximumLineHeight { get; set; }

		public NSMutableParagraphStyle MutableCopy() => new NSMutableParagraphStyle
		{
			Alignment = Alignment, LineBreakMode = LineBreakMode, LineSpacing = LineSpacing, ParagraphSpacing = ParagraphSpacing,
			FirstLineHeadIndent = FirstLineHeadIndent, HeadIndent = HeadIndent, TailIndent = TailIndent,
			MinimumLineHeight = MinimumLineHeight, MaximumLineHeight = MaximumLineHeight,
		};
	}

	public class NSMutableParagraphStyle : NSParagraphStyle
	{
		public NSMutableParagraphStyle() { }

		public void SetParagraphStyle(NSParagraphStyle obj)
		{
			Alignment = obj.Alignment; LineBreakMode = obj.LineBreakMode; LineSpacing = obj.LineSpacing; ParagraphSpacing = obj.ParagraphSpacing;
			FirstLineHeadIndent = obj.FirstLineHeadIndent; HeadIndent = obj.HeadIndent; TailIndent = obj.TailIndent;
			MinimumLineHeight = obj.MinimumLineHeight; MaximumLineHeight = obj.MaximumLineHeight;
		}
	}

	/// <summary>Keys of text attributes (their Apple string values).</summary>
	public static class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString("NSFont");
		public static NSString ForegroundColor { get; } = new NSString("NSColor");
		public static NSString BackgroundColor { get; } = new NSString("NSBackgroundColor");
		public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
		public static NSString UnderlineStyle { get; } = new NSString("NSUnderline");
		public static NSString StrikethroughStyle { get; } = new NSString("NSStrikethrough");
		public static NSString Kerning { get; } = new NSString("NSKern");
		public static NSString Link { get; } = new NSString("NSLink");
		public static NSString BaselineOffset { get; } = new NSString("NSBaselineOffset");
	}

	public class NSStringAttributes
	{
		public NSStringAttributes() { Dictionary = new NSMutableDictionary(); }
		public NSMutableDictionary Dictionary { get; }
		public NSFont Font { get => Dictionary[NSStringAttributeKey.Font] as NSFont; set => Dictionary[NSStringAttributeKey.Font] = value; }
		public NSColor ForegroundColor { get => Dictionary[NSStringAttributeKey.ForegroundColor] as NSColor; set => Dictionary[NSStringAttributeKey.ForegroundColor] = value; }
		public NSColor BackgroundColor { get => Dictionary[NSStringAttributeKey.BackgroundColor] as NSColor; set => Dictionary[NSStringAttributeKey.BackgroundColor] = value; }
		public NSParagraphStyle ParagraphStyle { get => Dictionary[NSStringAttributeKey.ParagraphStyle] as NSParagraphStyle; set => Dictionary[NSStringAttributeKey.ParagraphStyle] = value; }
	}

	/// <summary>The NSString drawing category as static methods.</summary>
	public static class NSStringDrawing_NSString
	{
		public static void DrawInRect(this NSString This, CGRect rect, NSDictionary attributes) => This.DrawInRect(rect, attributes);
		public static void DrawAtPoint(this NSString This, CGPoint point, NSDictionary attributes) => This.DrawAtPoint(point, attributes);
		public static CGSize StringSize(this NSString This, NSDictionary attributes) => This.StringSize(attributes);
	}
}
