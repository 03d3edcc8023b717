// Stand-in for Apple's CoreGraphics framework (BankingZV runs on Linux): only the members the program calls.
using System;
using ObjCRuntime;

namespace CoreGraphics
{
	public class CGColor : INativeObject, IDisposable
	{
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { Components = new[] { red, green, blue, alpha }; }
		public CGColor(nfloat red, nfloat green, nfloat blue) : this(red, green, blue, 1) { }
		/// <summary>
		/// Gray is spread into four RGB-and-alpha components here, so NumberOfComponents is 4 and
		/// Alpha reads index 3, whereas CoreGraphics keeps a gray color as two components.
		/// </summary>
		public CGColor(nfloat gray, nfloat alpha) : this(gray, gray, gray, alpha) { }

		public NativeHandle Handle { get; } = NativeHandle.NewHandle();
		public nfloat[] Components { get; }
		public nint NumberOfComponents => Components.Length;
		public nfloat Alpha => Components[3];
		public void Dispose() { }
	}

	public enum CGPathDrawingMode : int
	{
		Fill = 0,
		EOFill = 1,
		Stroke = 2,
		FillStroke = 3,
		EOFillStroke = 4,
	}

	public class CGPath : INativeObject, IDisposable
	{
		public CGPath() { }
		public NativeHandle Handle { get; } = NativeHandle.NewHandle();
		public CGRect BoundingBox { get; private set; }
		public static CGPath FromRect(CGRect rectangle) => new CGPath { BoundingBox = rectangle };
		public static CGPath FromRoundedRect(CGRect rectangle, nfloat cornerWidth, nfloat cornerHeight) => new CGPath { BoundingBox = rectangle };
		public void AddRect(CGRect rect) => BoundingBox = BoundingBox.IsEmpty ? rect : CGRect.Union(BoundingBox, rect);
		public void Dispose() { }
	}

	/// <summary>A drawing context that draws nothing.</summary>
	public class CGContext : INativeObject, IDisposable
	{
		public NativeHandle Handle { get; } = NativeHandle.NewHandle();
		public void SaveState() { }
		public void RestoreState() { }
		public void SetFillColor(CGColor color) { }
		public void SetStrokeColor(CGColor color) { }
		public void SetLineWidth(nfloat w) { }
		public void AddPath(CGPath path) { }
		public void DrawPath(CGPathDrawingMode mode) { }
		public void FillRect(CGRect rect) { }
		public void StrokeRect(CGRect rect) { }
		public void ClipToRect(CGRect rect) { }
		public void Dispose() { }
	}
}
