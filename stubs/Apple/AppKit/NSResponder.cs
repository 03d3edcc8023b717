// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder() { }
		protected internal NSResponder(NativeHandle handle) : base(handle) { }

		public virtual NSResponder NextResponder { get; set; }
		public virtual NSMenu Menu { get; set; }

		public virtual bool AcceptsFirstResponder() => false;
		public virtual bool BecomeFirstResponder() => true;
		public virtual bool ResignFirstResponder() => true;

		public virtual void MouseDown(NSEvent theEvent) => NextResponder?.MouseDown(theEvent);
		public virtual void MouseUp(NSEvent theEvent) => NextResponder?.MouseUp(theEvent);
		public virtual void MouseDragged(NSEvent theEvent) => NextResponder?.MouseDragged(theEvent);
		public virtual void MouseMoved(NSEvent theEvent) => NextResponder?.MouseMoved(theEvent);
		public virtual void MouseEntered(NSEvent theEvent) => NextResponder?.MouseEntered(theEvent);
		public virtual void MouseExited(NSEvent theEvent) => NextResponder?.MouseExited(theEvent);
		public virtual void RightMouseDown(NSEvent theEvent) => NextResponder?.RightMouseDown(theEvent);
		public virtual void RightMouseUp(NSEvent theEvent) => NextResponder?.RightMouseUp(theEvent);
		public virtual void KeyDown(NSEvent theEvent) => NextResponder?.KeyDown(theEvent);
		public virtual void KeyUp(NSEvent theEvent) => NextResponder?.KeyUp(theEvent);
		public virtual void FlagsChanged(NSEvent theEvent) => NextResponder?.FlagsChanged(theEvent);
		public virtual void ScrollWheel(NSEvent theEvent) => NextResponder?.ScrollWheel(theEvent);
		public virtual void CancelOperation(NSObject sender) { }

		/// <summary>Shows the error in a modal alert (the console answers it, as any alert); returns false (no recovery).</summary>
		public virtual bool PresentError(NSError error)
		{
			// The alert is shown at once. AppKit's version first calls WillPresentError and passes
			// the error up the responder chain to the application, which then shows the alert.
			var aAlert = new NSAlert { MessageText = error?.LocalizedDescription ?? string.Empty, AlertStyle = NSAlertStyle.Critical };
			aAlert.RunModal();
			return false;
		}
		/// <summary>
		/// The events are dropped in this stub. AppKit's version hands them to the text input
		/// system, which calls back InsertText or DoCommandBySelector.
		/// </summary>
		public virtual void InterpretKeyEvents(NSEvent[] eventArray) { }
	}

	/// <summary>An input event; the console builds key and mouse events.</summary>
	public class NSEvent : NSObject
	{
		public NSEvent() { }

		public static NSEvent KeyEvent(NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum,
			NSGraphicsContext context, string keys, string ukeys, bool isARepeat, ushort code)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, WindowNumber = wNum,
				Characters = keys, CharactersIgnoringModifiers = ukeys, IsARepeat = isARepeat, KeyCode = code };
		public static NSEvent MouseEvent(NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum,
			NSGraphicsContext context, nint eNum, nint cCount, float pressure)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, WindowNumber = wNum,
				EventNumber = eNum, ClickCount = cCount, Pressure = pressure };

		public static NSEventModifierMask CurrentModifierFlags { get; set; }

		public NSEventType Type { get; set; }
		public ushort KeyCode { get; set; }
		public string Characters { get; set; } = "";
		public string CharactersIgnoringModifiers { get; set; } = "";
		public NSEventModifierMask ModifierFlags { get; set; }
		public CGPoint LocationInWindow { get; set; }
		public nint ClickCount { get; set; } = 1;
		public nint EventNumber { get; set; }
		public nint WindowNumber { get; set; }
		public float Pressure { get; set; }
		public double Timestamp { get; set; }
		public bool IsARepeat { get; set; }
		public NSWindow Window { get; set; }
		public NSTrackingArea TrackingArea { get; set; }
		public nint ButtonNumber { get; set; }
	}

	public class NSTrackingArea : NSObject
	{
		public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
		{
			Rect = rect;
			Options = options;
			Owner = owner;
			UserInfo = userInfo;
		}

		public CGRect Rect { get; }
		public NSTrackingAreaOptions Options { get; }
		public NSObject Owner { get; }
		public NSDictionary UserInfo { get; }
	}

	public class NSAppearance : NSObject
	{
		NSAppearance(string name) { Name = name; }

		public static NSString NameAqua { get; } = new NSString("NSAppearanceNameAqua");
		public static NSString NameDarkAqua { get; } = new NSString("NSAppearanceNameDarkAqua");
		public static NSString NameVibrantDark { get; } = new NSString("NSAppearanceNameVibrantDark");
		public static NSString NameVibrantLight { get; } = new NSString("NSAppearanceNameVibrantLight");

		/// <summary>
		/// Any name that isn't null gives an appearance here. AppKit returns null for a name it
		/// doesn't know.
		/// </summary>
		public static NSAppearance GetAppearance(NSString name) => name == null ? null : new NSAppearance(name);
		public static NSAppearance CurrentAppearance { get; set; } = new NSAppearance(NameAqua);

		public string Name { get; }
		public override bool IsEqual(NSObject anObject) => anObject is NSAppearance a && a.Name == Name;
		public override int GetHashCode() => Name.GetHashCode();
	}

	/// <summary>Accessibility role names.</summary>
	public static class NSAccessibilityRoles
	{
		public static NSString StaticTextRole { get; } = new NSString("AXStaticText");
		public static NSString MenuItemRole { get; } = new NSString("AXMenuItem");
		public static NSString ButtonRole { get; } = new NSString("AXButton");
		public static NSString GroupRole { get; } = new NSString("AXGroup");
		public static NSString ImageRole { get; } = new NSString("AXImage");
		public static NSString TextFieldRole { get; } = new NSString("AXTextField");
	}
}
