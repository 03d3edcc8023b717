// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A control keeps its value in its Cell; PerformClick raises Activated and sends the Target/Action.</summary>
	public partial class NSControl : NSView
	{
		NSCell m_aCell;

		public NSControl() { }
		public NSControl(CGRect frameRect) : base(frameRect) { }
		protected internal NSControl(NativeHandle handle) : base(handle) { }

		/// <summary>The cell a new control of this class gets.</summary>
		protected virtual NSCell CreateCell() => new NSActionCell();

		public virtual NSCell Cell
		{
			get
			{
				if (m_aCell == null)
				{
					m_aCell = CreateCell();
					m_aCell.ControlView = this;
				}
				return m_aCell;
			}
			set
			{
				m_aCell = value;
				if (value != null)
					value.ControlView = this;
			}
		}

		public virtual string StringValue { get => Cell.StringValue; set { Cell.StringValue = value; InvalidateIntrinsicContentSize(); } }
		public virtual NSObject ObjectValue { get => Cell.ObjectValue; set { Cell.ObjectValue = value; InvalidateIntrinsicContentSize(); } }
		public virtual int IntValue { get => Cell.IntValue; set => Cell.IntValue = value; }
		public virtual nint NIntValue { get => Cell.NIntValue; set => Cell.NIntValue = value; }
		public virtual double DoubleValue { get => Cell.DoubleValue; set => Cell.DoubleValue = value; }
		public virtual float FloatValue { get => Cell.FloatValue; set => Cell.FloatValue = value; }
		public virtual NSAttributedString AttributedStringValue { get => Cell.AttributedStringValue; set => Cell.AttributedStringValue = value; }
		public virtual bool Enabled { get => Cell.Enabled; set => Cell.Enabled = value; }
		public virtual bool Highlighted { get => Cell.Highlighted; set => Cell.Highlighted = value; }
		public virtual NSFont Font { get => Cell.Font; set => Cell.Font = value; }
		public virtual NSTextAlignment Alignment { get => Cell.Alignment; set => Cell.Alignment = value; }
		public virtual NSLineBreakMode LineBreakMode { get => Cell.LineBreakMode; set => Cell.LineBreakMode = value; }
		public virtual NSControlSize ControlSize { get => Cell.ControlSize; set => Cell.ControlSize = value; }
		public virtual NSFormatter Formatter { get => Cell.Formatter; set => Cell.Formatter = value; }
		public virtual bool UsesSingleLineMode { get => Cell.UsesSingleLineMode; set => Cell.UsesSingleLineMode = value; }
		public virtual bool Continuous { get => Cell.Continuous; set => Cell.Continuous = value; }
		public override nint Tag { get => Cell.Tag; set => Cell.Tag = value; }
		public virtual NSObject Target { get => Cell.Target; set => Cell.Target = value; }
		public virtual Selector Action { get => Cell.Action; set => Cell.Action = value; }
		public virtual bool RefusesFirstResponder { get; set; }
		public virtual bool IgnoresMultiClick { get; set; }

		public override bool AcceptsFirstResponder() => Enabled && !RefusesFirstResponder;

		public override CGSize IntrinsicContentSize => Cell.CellSize;
		public virtual CGSize SizeThatFits(CGSize size) => Cell.CellSizeForBounds(new CGRect(CGPoint.Empty, size));
		public virtual void SizeToFit() => SetFrameSize(Cell.CellSize);
		public virtual void UpdateCell(NSCell aCell) => NeedsDisplay = true;

		/// <summary>Raised when the control is used (a click, a choice, Return in a text field).</summary>
		public event EventHandler Activated;
		internal bool HasActivatedHandlers => Activated != null;

		/// <summary>Raises Activated and sends the action to the target, as a click does (nothing when disabled).</summary>
		public virtual void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			OnActivated();
		}

		/// <summary>Raises Activated, then sends Action to Target.</summary>
		protected internal void OnActivated()
		{
			Activated?.Invoke(this, EventArgs.Empty);
			if (Action != null && Target != null)
				SendAction(Action, Target);
			else if (Action != null)
				NSApplication.SharedApplication.SendAction(Action, null, this);   // no target: the responder chain
		}

		/// <summary>Calls the target's method exported under the selector (or of that name), with this control as sender.</summary>
		public virtual bool SendAction(Selector theAction, NSObject theTarget)
		{
			if (theAction == null || theTarget == null)
				return false;
			MethodInfo aMethod = FindActionMethod(theTarget.GetType(), theAction.Name);
			if (aMethod == null)
				return false;
			ParameterInfo[] vParams = aMethod.GetParameters();
			aMethod.Invoke(theTarget, vParams.Length == 0 ? null : new object[] { this });
			return true;
		}

		internal static MethodInfo FindActionMethod(Type aType, string sSelector)
		{
			const BindingFlags nFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			string sPlain = sSelector.TrimEnd(':');
			for (Type t = aType; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(nFlags | BindingFlags.DeclaredOnly))
				{
					var aExport = m.GetCustomAttribute<ExportAttribute>();
					if (aExport != null && (aExport.Selector == sSelector || aExport.Selector?.TrimEnd(':') == sPlain))
						return m;
				}
			}
			foreach (MethodInfo m in aType.GetMethods(nFlags))
				if (string.Equals(m.Name, sPlain, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length <= 1)
					return m;
			return null;
		}
	}
}
