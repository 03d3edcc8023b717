// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using CoreGraphics;
using ObjCRuntime;

namespace AppKit
{
	public enum NSVisualEffectMaterial : long { AppearanceBased = 0, Light = 1, Dark = 2, Titlebar = 3, Selection = 4, Menu = 5, Popover = 6, Sidebar = 7, HeaderView = 10, Sheet = 11, WindowBackground = 12, HudWindow = 13, FullScreenUI = 15, ToolTip = 17, ContentBackground = 18, UnderWindowBackground = 21, UnderPageBackground = 22 }
	public enum NSVisualEffectState : long { FollowsWindowActiveState = 0, Active = 1, Inactive = 2 }
	public enum NSVisualEffectBlendingMode : long { BehindWindow = 0, WithinWindow = 1 }

	/// <summary>A view with a translucent background: here a plain view that keeps its material and state.</summary>
	public partial class NSVisualEffectView : NSView
	{
		public NSVisualEffectView() { }
		public NSVisualEffectView(CGRect frameRect) : base(frameRect) { }
		protected internal NSVisualEffectView(NativeHandle handle) : base(handle) { }

		public virtual NSVisualEffectMaterial Material { get; set; }
		public virtual NSVisualEffectState State { get; set; }
		public virtual NSVisualEffectBlendingMode BlendingMode { get; set; }
		public virtual bool Emphasized { get; set; }
	}
}
