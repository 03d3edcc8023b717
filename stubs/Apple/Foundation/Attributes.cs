// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;

namespace Foundation
{
	/// <summary>Names a class for Objective-C (nib files find custom classes by this name).</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }
		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	/// <summary>Exposes a method or property under a selector name.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Interface)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }
		public ExportAttribute(string selector, ArgumentSemantic semantic) { Selector = selector; ArgumentSemantic = semantic; }
		public string Selector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}

	/// <summary>A nib action method.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) : base(selector) { }
	}

	/// <summary>A nib outlet property.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) : base(name) { }
	}

	/// <summary>Marks an outlet's backing property.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ConnectAttribute : Attribute
	{
		public ConnectAttribute() { }
		public ConnectAttribute(string name) { Name = name; }
		public string Name { get; set; }
	}

	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Weak = 3,
		Strong = 2,
		UnsafeUnretained = 0,
	}

	public class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs(NSNotification notification) { Notification = notification; }
		public NSNotification Notification { get; }
	}
}
