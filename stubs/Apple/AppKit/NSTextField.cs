// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell() { Editable = true; Selectable = true; }
		public NSTextFieldCell(string aString) : base(aString) { Editable = true; Selectable = true; }
		public NSTextFieldCell(NSImage image) : base(image) { }
		protected internal NSTextFieldCell(NativeHandle handle) : base(handle) { }

		public virtual string PlaceholderString { get; set; }
		public virtual NSAttributedString PlaceholderAttributedString { get; set; }
		public virtual NSColor TextColor { get; set; } = NSColor.ControlText;
		public virtual NSColor BackgroundColor { get; set; } = NSColor.TextBackground;
		public virtual bool DrawsBackground { get; set; }
		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }
		public override string Title { get => StringValue; set => StringValue = value; }

		public override CGSize CellSize
		{
			get
			{
				string sText = string.IsNullOrEmpty(StringValue) ? PlaceholderString ?? "" : StringValue;
				CGSize aText = TextMeasure.Size(sText, Font);
				return new CGSize(aText.Width + (Bezeled || Bordered ? 8 : 4), aText.Height + (Bezeled || Bordered ? 6 : 2));
			}
		}
	}

	public class NSSecureTextFieldCell : NSTextFieldCell
	{
		public NSSecureTextFieldCell() { }
		/// <summary>
		/// Only stored: nothing is drawn in this stub, so the field's value is never shown as
		/// bullets as AppKit does when this is true.
		/// </summary>
		public bool EchosBullets { get; set; } = true;
	}

	/// <summary>
	/// A text field. The console types into it with TypeText: the text is set, then Changed and EditingEnded are raised.
	/// </summary>
	public partial class NSTextField : NSControl
	{
		NSText m_aFieldEditor;

		public NSTextField() { Bezeled = true; Bordered = false; DrawsBackground = true; }
		public NSTextField(CGRect frameRect) : base(frameRect) { Bezeled = true; Bordered = false; DrawsBackground = true; }
		protected internal NSTextField(NativeHandle handle) : base(handle) { }

		protected override NSCell CreateCell() => new NSTextFieldCell();

		public static NSTextField CreateLabel(string stringValue) => new NSTextField
		{
			StringValue = stringValue ?? "", Editable = false, Selectable = false, Bezeled = false, Bordered = false, DrawsBackground = false,
		};
		public static NSTextField CreateWrappingLabel(string stringValue)
		{
			NSTextField aLabel = CreateLabel(stringValue);
			aLabel.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			aLabel.Cell.Wraps = true;
			return aLabel;
		}
		public static NSTextField CreateTextField(string stringValue) => new NSTextField { StringValue = stringValue ?? "" };

		NSTextFieldCell TextCell => Cell;

		/// <summary>The field's cell (an NSTextFieldCell).</summary>
		public new NSTextFieldCell Cell { get => base.Cell as NSTextFieldCell; set => base.Cell = value; }

		public virtual bool Editable { get => Cell.Editable; set => Cell.Editable = value; }
		public virtual bool Selectable { get => Cell.Selectable; set => Cell.Selectable = value; }
		public virtual bool Bezeled { get => Cell.Bezeled; set => Cell.Bezeled = value; }
		public virtual bool Bordered { get => Cell.Bordered; set => Cell.Bordered = value; }
		public virtual NSTextFieldBezelStyle BezelStyle { get => TextCell?.BezelStyle ?? 0; set { if (TextCell != null) TextCell.BezelStyle = value; } }
		public virtual bool DrawsBackground { get => TextCell?.DrawsBackground ?? false; set { if (TextCell != null) TextCell.DrawsBackground = value; } }
		public virtual NSColor TextColor { get => TextCell?.TextColor; set { if (TextCell != null) TextCell.TextColor = value; } }
		public virtual NSColor BackgroundColor { get => TextCell?.BackgroundColor; set { if (TextCell != null) TextCell.BackgroundColor = value; } }
		public virtual string PlaceholderString { get => TextCell?.PlaceholderString; set { if (TextCell != null) TextCell.PlaceholderString = value; } }
		public virtual NSAttributedString PlaceholderAttributedString { get => TextCell?.PlaceholderAttributedString; set { if (TextCell != null) TextCell.PlaceholderAttributedString = value; } }
		/// <summary>
		/// Only stored in this stub: IntrinsicContentSize ignores this and MaximumNumberOfLines,
		/// while AppKit uses them to wrap and size multi-line labels.
		/// </summary>
		public virtual nfloat PreferredMaxLayoutWidth { get; set; }
		public virtual nint MaximumNumberOfLines { get; set; }
		public virtual bool AllowsEditingTextAttributes { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual INSTextFieldDelegate Delegate { get => WeakDelegate as INSTextFieldDelegate; set => WeakDelegate = value as NSObject; }

		public override bool AcceptsFirstResponder() => Enabled && (Editable || Selectable);

		/// <summary>The field editor while this field is being edited (it is its window's first responder or text is being typed), else null.</summary>
		public virtual NSText CurrentEditor => m_aFieldEditor;

		/// <summary>
		/// The field itself stays the window's first responder and edits through a private NSText
		/// that never joins the window, whereas in AppKit the window's shared field editor, an
		/// NSTextView, takes over as first responder.
		/// </summary>
		public override bool BecomeFirstResponder()
		{
			if (Editable || Selectable)
				BeginEditing();
			return true;
		}

		public override bool ResignFirstResponder()
		{
			if (m_aFieldEditor != null)
				EndEditing();
			return true;
		}

		void BeginEditing()
		{
			if (m_aFieldEditor != null)
				return;
			// A new editor is made for each editing session, not the window's one shared field
			// editor as in AppKit; CurrentEditor is null again once editing ends.
			m_aFieldEditor = new NSText { FieldOwner = this };
			m_aFieldEditor.SetValueQuiet(StringValue);
			m_aFieldEditor.SelectedRange = new NSRange(StringValue.Length, 0);
			EditingBegan?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSControlTextDidBeginEditingNotification", this)));
		}

		void EndEditing()
		{
			m_aFieldEditor = null;
			var aNotification = new NSNotification("NSControlTextDidEndEditingNotification", this);
			EditingEnded?.Invoke(this, new NSNotificationEventArgs(aNotification));
			(Delegate as NSTextFieldDelegate)?.EditingEnded(aNotification);
		}

		/// <summary>
		/// Types text as a user would (the console's `type`): the field starts editing, takes the text with the caret at its end,
		/// raises Changed, then ends editing (EditingEnded). Does nothing when the field is disabled or not editable.
		/// </summary>
		public virtual void TypeText(string text)
		{
			if (!Enabled || !Editable)
				return;
			BeginEditing();
			text ??= "";
			if (Formatter != null)
			{
				if (!Formatter.IsPartialStringValid(text, out string sNew, out NSString _) && sNew != null)
					text = sNew;
				if (Formatter.GetObjectValue(out NSObject aValue, text, out NSString _) && aValue != null)
					text = Formatter.StringFor(aValue) ?? text;
			}
			StringValue = text;
			m_aFieldEditor?.SetValueQuiet(StringValue);
			if (m_aFieldEditor != null)
				m_aFieldEditor.SelectedRange = new NSRange(StringValue.Length, 0);
			var aNotification = new NSNotification("NSControlTextDidChangeNotification", this);
			Changed?.Invoke(this, new NSNotificationEventArgs(aNotification));
			(Delegate as NSTextFieldDelegate)?.Changed(aNotification);
			HostTextTyped();
			EndEditing();
		}

		/// <summary>After typed text raised Changed (a search field sends its action here).</summary>
		internal virtual void HostTextTyped() { }

		/// <summary>True when the field has an action (Activated or Action) that Return sends.</summary>
		internal bool HostHasAction => HasActivatedHandlers || Action != null;

		public event EventHandler Changed;
		public event EventHandler EditingBegan;
		public event EventHandler EditingEnded;

		public virtual void SelectText(NSObject sender)
		{
			Window?.MakeFirstResponder(this);
			if (m_aFieldEditor != null)
				m_aFieldEditor.SelectedRange = new NSRange(0, StringValue.Length);
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				CGSize aSize = Cell.CellSize;
				// editable fields have no intrinsic width
				return Editable ? new CGSize(NoIntrinsicMetric, aSize.Height) : aSize;
			}
		}
	}

	public partial class NSSecureTextField : NSTextField
	{
		public NSSecureTextField() { }
		public NSSecureTextField(CGRect frameRect) : base(frameRect) { }
		protected internal NSSecureTextField(NativeHandle handle) : base(handle) { }
		protected override NSCell CreateCell() => new NSSecureTextFieldCell();
	}

	public interface INSTextFieldDelegate { }

	public class NSTextFieldDelegate : NSObject, INSTextFieldDelegate
	{
		public virtual void Changed(NSNotification notification) { }
		public virtual void EditingBegan(NSNotification notification) { }
		public virtual void EditingEnded(NSNotification notification) { }
	}

	/// <summary>Text in an editor: the field editor of a text field, or (as NSTextView) a text view.</summary>
	public class NSText : NSView
	{
		string m_sValue = "";

		public NSText() { }
		public NSText(CGRect frameRect) : base(frameRect) { }
		protected internal NSText(NativeHandle handle) : base(handle) { }

		/// <summary>Colours a range of the text (nothing is drawn here: the text stays as it is).</summary>
		public virtual void SetTextColor(NSColor color, NSRange range) { }

		internal NSTextField FieldOwner { get; set; }
		internal void SetValueQuiet(string s) => m_sValue = s ?? "";

		public virtual string Value
		{
			get => FieldOwner != null ? FieldOwner.StringValue : m_sValue;
			set
			{
				m_sValue = value ?? "";
				if (FieldOwner != null)
					FieldOwner.StringValue = m_sValue;
			}
		}
		public virtual NSRange SelectedRange { get; set; }
		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool RichText { get; set; }
		public virtual bool FieldEditor { get; set; }
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
		public virtual NSColor TextColor { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual bool VerticallyResizable { get; set; }
		public virtual bool HorizontallyResizable { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }

		public virtual void SelectAll(NSObject sender) => SelectedRange = new NSRange(0, Value.Length);
		public virtual void SizeToFit()
		{
			CGRect aRect = TextMeasure.BoundingRect(Value, Font, new CGSize(Frame.Width, 0), NSStringDrawingOptions.UsesLineFragmentOrigin);
			SetFrameSize(new CGSize(Frame.Width, nfloat.Max(aRect.Height, MinSize.Height)));
		}

		public override bool AcceptsFirstResponder() => Editable || Selectable;

		public event EventHandler TextDidBeginEditing;
		public event EventHandler TextDidChange;
		public event EventHandler TextDidEndEditing;

		/// <summary>Types text as a user would: the text is set with the caret at its end, then TextDidChange and TextDidEndEditing are raised.</summary>
		public virtual void TypeText(string text)
		{
			if (!Editable)
				return;
			TextDidBeginEditing?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSTextDidBeginEditingNotification", this)));
			Value = text ?? "";
			SelectedRange = new NSRange(Value.Length, 0);
			TextDidChange?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSTextDidChangeNotification", this)));
			TextDidEndEditing?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSTextDidEndEditingNotification", this)));
		}
	}

	public class NSTextContainer : NSObject
	{
		public CGSize Size { get; set; }
		public bool WidthTracksTextView { get; set; } = true;
		public bool HeightTracksTextView { get; set; }
		public nfloat LineFragmentPadding { get; set; } = 5;
	}

	public class NSLayoutManager : NSObject
	{
		internal NSTextView TextView { get; set; }
		public NSTextContainer[] TextContainers => TextView?.TextContainer == null ? new NSTextContainer[0] : new[] { TextView.TextContainer };
		/// <summary>
		/// Empty in this stub, unlike AppKit, where it lays out the text; GetUsedRect here measures
		/// the text afresh on each call instead.
		/// </summary>
		public void EnsureLayoutForTextContainer(NSTextContainer container) { }
		public CGRect GetUsedRect(NSTextContainer container) => TextView == null ? CGRect.Empty
			: TextMeasure.BoundingRect(TextView.Value, TextView.Font, new CGSize(TextView.Frame.Width, 0), NSStringDrawingOptions.UsesLineFragmentOrigin);
	}

	public partial class NSTextView : NSText
	{
		public NSTextView() { Init(); }
		public NSTextView(CGRect frameRect) : base(frameRect) { Init(); }
		protected internal NSTextView(NativeHandle handle) : base(handle) { Init(); }

		void Init()
		{
			TextContainer = new NSTextContainer();
			LayoutManager = new NSLayoutManager { TextView = this };
		}

		public virtual NSTextContainer TextContainer { get; set; }
		public virtual NSLayoutManager LayoutManager { get; private set; }
		public virtual CGSize TextContainerInset { get; set; }
		public virtual bool AllowsUndo { get; set; }
		public virtual bool AutomaticQuoteSubstitutionEnabled { get; set; }
		public virtual bool AutomaticDashSubstitutionEnabled { get; set; }
		public virtual bool AutomaticSpellingCorrectionEnabled { get; set; }
		public virtual bool ContinuousSpellCheckingEnabled { get; set; }
		public virtual NSColor InsertionPointColor { get; set; }
	}
}
