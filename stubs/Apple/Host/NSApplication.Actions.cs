// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): actions with no target (a nib's First Responder) go along the responder chain.
using System;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSApplication
	{
		/// <summary>
		/// The object that takes an action sent to no target: the key window's first responder and its next responders,
		/// the key window, its delegate and its controller, the same for the main window, then the application and its delegate;
		/// null when none has a method for the selector.
		/// </summary>
		public virtual NSObject TargetForAction(Selector theAction)
		{
			if (theAction == null) {
				return null;
			}
			var vSeen = new HashSet<NSObject>(ReferenceEqualityComparer.Instance);
			foreach (NSWindow aWindow in new[] { KeyWindow, MainWindow }) {
				if (aWindow == null) {
					continue;
				}
				int nGuard = 0;
				for (NSResponder r = aWindow.FirstResponder; r != null && nGuard++ < 200; r = r.NextResponder) {
					if (_Handles(r, theAction, vSeen)) {
						return r;
					}
				}
				foreach (NSObject aObject in new NSObject[] { aWindow, aWindow.WeakDelegate, aWindow.WindowController }) {
					if (_Handles(aObject, theAction, vSeen)) {
						return aObject;
					}
				}
			}
			foreach (NSObject aObject in new NSObject[] { this, WeakDelegate }) {
				if (_Handles(aObject, theAction, vSeen)) {
					return aObject;
				}
			}
			return null;
		}

		static bool _Handles(NSObject aObject, Selector aAction, HashSet<NSObject> vSeen)
		{
			return aObject != null && vSeen.Add(aObject) && NSControl.FindActionMethod(aObject.GetType(), aAction.Name) != null;
		}

		/// <summary>Sends the action to the target, or with no target to TargetForAction; false when nothing took it.</summary>
		public virtual bool SendAction(Selector theAction, NSObject theTarget, NSObject sender)
		{
			NSObject aTarget = theTarget ?? TargetForAction(theAction);
			if (aTarget == null || theAction == null) {
				return false;
			}
			System.Reflection.MethodInfo aMethod = NSControl.FindActionMethod(aTarget.GetType(), theAction.Name);
			if (aMethod == null) {
				return false;
			}
			aMethod.Invoke(aTarget, aMethod.GetParameters().Length == 0 ? null : new object[] { sender });
			return true;
		}
	}
}
