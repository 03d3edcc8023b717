// Stand-in for Apple's CoreGraphics framework (BankingZV runs on Linux): only the members the program calls.
using System;

namespace CoreGraphics
{
	public struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;
		public nfloat X;
		public nfloat Y;

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }
		public CGPoint(CGPoint point) { X = point.X; Y = point.Y; }

		public bool IsEmpty => X == 0 && Y == 0;

		public static bool operator ==(CGPoint a, CGPoint b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(CGPoint a, CGPoint b) => !(a == b);
		public static CGPoint operator +(CGPoint p, CGSize s) => new CGPoint(p.X + s.Width, p.Y + s.Height);
		public static CGPoint operator -(CGPoint p, CGSize s) => new CGPoint(p.X - s.Width, p.Y - s.Height);
		public static CGPoint Add(CGPoint p, CGSize s) => p + s;
		public static CGPoint Subtract(CGPoint p, CGSize s) => p - s;
		public bool Equals(CGPoint other) => this == other;
		public override bool Equals(object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => $"{{{X}, {Y}}}";
		public void Deconstruct(out nfloat x, out nfloat y) { x = X; y = Y; }
	}

	public struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty;
		public nfloat Width;
		public nfloat Height;

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }
		public CGSize(CGSize size) { Width = size.Width; Height = size.Height; }
		public CGSize(CGPoint point) { Width = point.X; Height = point.Y; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public static bool operator ==(CGSize a, CGSize b) => a.Width == b.Width && a.Height == b.Height;
		public static bool operator !=(CGSize a, CGSize b) => !(a == b);
		public static CGSize operator +(CGSize a, CGSize b) => new CGSize(a.Width + b.Width, a.Height + b.Height);
		public static CGSize operator -(CGSize a, CGSize b) => new CGSize(a.Width - b.Width, a.Height - b.Height);
		public static explicit operator CGPoint(CGSize s) => new CGPoint(s.Width, s.Height);
		public static CGSize Add(CGSize a, CGSize b) => a + b;
		public static CGSize Subtract(CGSize a, CGSize b) => a - b;
		public bool Equals(CGSize other) => this == other;
		public override bool Equals(object obj) => obj is CGSize s && this == s;
		public override int GetHashCode() => HashCode.Combine(Width, Height);
		public override string ToString() => $"{{{Width}, {Height}}}";
		public void Deconstruct(out nfloat width, out nfloat height) { width = Width; height = Height; }
	}

	public struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty;
		public static readonly CGRect Null = new CGRect(nfloat.PositiveInfinity, nfloat.PositiveInfinity, 0, 0);
		public static readonly CGRect Infinite = new CGRect(-8.98846567431158E+307, -8.98846567431158E+307, double.MaxValue, double.MaxValue);

		public CGPoint Location;
		public CGSize Size;

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public static implicit operator CGRect(System.Drawing.RectangleF rect) => new CGRect(rect.X, rect.Y, rect.Width, rect.Height);
		public static explicit operator System.Drawing.RectangleF(CGRect rect) => new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }

		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size.Width = value; }
		public nfloat Height { get => Size.Height; set => Size.Height = value; }
		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public bool IsEmpty => Width <= 0 || Height <= 0;
		public bool IsNull() => nfloat.IsInfinity(X) && nfloat.IsInfinity(Y);
		public bool IsInfinite() => this == Infinite;

		public nfloat GetMinX() => Width < 0 ? X + Width : X;
		public nfloat GetMidX() => X + Width / 2;
		public nfloat GetMaxX() => Width < 0 ? X : X + Width;
		public nfloat GetMinY() => Height < 0 ? Y + Height : Y;
		public nfloat GetMidY() => Y + Height / 2;
		public nfloat GetMaxY() => Height < 0 ? Y : Y + Height;

		public CGRect Standardize()
		{
			CGRect r = this;
			if (r.Width < 0) { r.X += r.Width; r.Width = -r.Width; }
			if (r.Height < 0) { r.Y += r.Height; r.Height = -r.Height; }
			return r;
		}

		public bool Contains(CGPoint point) => point.X >= GetMinX() && point.X < GetMaxX() && point.Y >= GetMinY() && point.Y < GetMaxY();
		public bool Contains(nfloat x, nfloat y) => Contains(new CGPoint(x, y));
		public bool Contains(CGRect rect) => rect.GetMinX() >= GetMinX() && rect.GetMaxX() <= GetMaxX() && rect.GetMinY() >= GetMinY() && rect.GetMaxY() <= GetMaxY();
		public bool IntersectsWith(CGRect rect) => rect.GetMinX() < GetMaxX() && rect.GetMaxX() > GetMinX() && rect.GetMinY() < GetMaxY() && rect.GetMaxY() > GetMinY();

		public void Inflate(nfloat x, nfloat y) { X -= x; Y -= y; Width += 2 * x; Height += 2 * y; }
		public void Inflate(CGSize size) => Inflate(size.Width, size.Height);
		public static CGRect Inflate(CGRect rect, nfloat x, nfloat y) { rect.Inflate(x, y); return rect; }
		/// <summary>
		/// This stub only moves the edges inward and lets width or height go negative, e.g.
		/// (0,0,10,10) inset by 6,6 gives (6,6,-2,-2), where CoreGraphics' CGRectInset standardizes
		/// the rect first and returns CGRect.Null when the result would have a negative width or
		/// height.
		/// </summary>
		public CGRect Inset(nfloat dx, nfloat dy) { CGRect r = this; r.X += dx; r.Y += dy; r.Width -= 2 * dx; r.Height -= 2 * dy; return r; }
		public void Offset(nfloat dx, nfloat dy) { X += dx; Y += dy; }
		public void Offset(CGPoint pos) => Offset(pos.X, pos.Y);

		public void Intersect(CGRect rect) => this = Intersect(this, rect);
		public static CGRect Intersect(CGRect a, CGRect b)
		{
			nfloat x1 = nfloat.Max(a.GetMinX(), b.GetMinX()), x2 = nfloat.Min(a.GetMaxX(), b.GetMaxX());
			nfloat y1 = nfloat.Max(a.GetMinY(), b.GetMinY()), y2 = nfloat.Min(a.GetMaxY(), b.GetMaxY());
			if (x2 < x1 || y2 < y1)
				return Null;
			return new CGRect(x1, y1, x2 - x1, y2 - y1);
		}
		public CGRect UnionWith(CGRect rect) => Union(this, rect);
		/// <summary>
		/// CGRectUnion returns the other rect when one side is CGRect.Null, but this stub folds
		/// Null's infinite coordinates in like any other rect: Union(Null, (0,0,10,10)) gives x1 =
		/// min(inf, 0) = 0 and x2 = max(inf, 10) = inf, so the width becomes infinite.
		/// </summary>
		public static CGRect Union(CGRect a, CGRect b)
		{
			nfloat x1 = nfloat.Min(a.GetMinX(), b.GetMinX()), x2 = nfloat.Max(a.GetMaxX(), b.GetMaxX());
			nfloat y1 = nfloat.Min(a.GetMinY(), b.GetMinY()), y2 = nfloat.Max(a.GetMaxY(), b.GetMaxY());
			return new CGRect(x1, y1, x2 - x1, y2 - y1);
		}
		public static CGRect FromLTRB(nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect(left, top, right - left, bottom - top);

		public static bool operator ==(CGRect a, CGRect b) => a.Location == b.Location && a.Size == b.Size;
		public static bool operator !=(CGRect a, CGRect b) => !(a == b);
		public bool Equals(CGRect other) => this == other;
		public override bool Equals(object obj) => obj is CGRect r && this == r;
		public override int GetHashCode() => HashCode.Combine(Location, Size);
		public override string ToString() => $"{{{Location}, {Size}}}";
		public void Deconstruct(out CGPoint location, out CGSize size) { location = Location; size = Size; }
	}
}
