// Stand-in for Apple's CoreAnimation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	/// <summary>A view's layer: keeps its properties, draws nothing.</summary>
	public class CALayer : NSObject
	{
		public CGColor BackgroundColor { get; set; }
		public CGColor BorderColor { get; set; }
		public nfloat BorderWidth { get; set; }
		public nfloat CornerRadius { get; set; }
		public bool MasksToBounds { get; set; }
		public float Opacity { get; set; } = 1;
		public CGRect Frame { get; set; }
		public CGRect Bounds { get; set; }
	}
}
