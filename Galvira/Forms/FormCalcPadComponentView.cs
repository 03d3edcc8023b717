using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Forms.Elements;
using Galvira.Mac;

namespace Galvira.Forms
	{
	/// <summary>
	/// The view of the calculator pad amount component: an optional prefix pop-up (e.g. debit/credit),
	/// the amount field (right aligned), the currency, and below them an optional balance line.
	/// </summary>
	public class FormCalcPadComponentView : NSView
		{
		private const int PADDING = 8;
		private const int HEIGHT_NORMAL = 24;
		private const int HEIGHT_BIG = 34;
		private const int BALANCEHEIGHT = 17;
		private const int PREFIXWIDTH = 110;

		private readonly NSPopUpButton m_aPrefixButton;
		private readonly NSTextField m_aAmountField;
		private readonly NSTextField m_aCurrencyLabel;
		private readonly NSTextField m_aBalanceLabel;
		private string[] m_vsPrefixChoices;
		private bool m_fBig;

		/// <summary>Raised when the user picks a prefix.</summary>
		public event EventHandler PrefixItemSelected;
		/// <summary>Raised when the user leaves the amount field.</summary>
		public event EventHandler LostFocus;
		/// <summary>Raised when the user types in the amount field.</summary>
		public event EventHandler Changed;

		/// <summary>
		/// Creates the view with an empty amount, no prefix, currency or balance.
		/// </summary>
		public FormCalcPadComponentView() : base(new CGRect(0, 0, 0, HEIGHT_NORMAL))
			{
			m_aPrefixButton = ElementFactory.CreateNSPopUpButton();
			// The subviews do not autoresize; Layout places each of them.
			m_aPrefixButton.AutoresizingMask = NSViewResizingMask.NotSizable;
			m_aPrefixButton.Hidden = true;
			m_aPrefixButton.Activated += PrefixButton_Activated;
			AddSubview(m_aPrefixButton);

			m_aAmountField = ElementFactory.CreateTextField();
			m_aAmountField.Alignment = NSTextAlignment.Right;
			m_aAmountField.AutoresizingMask = NSViewResizingMask.NotSizable;
			m_aAmountField.Changed += AmountField_Changed;
			m_aAmountField.EditingEnded += AmountField_EditingEnded;
			AddSubview(m_aAmountField);

			m_aCurrencyLabel = ElementFactory.CreateLabel(string.Empty, true);
			m_aCurrencyLabel.Hidden = true;
			AddSubview(m_aCurrencyLabel);

			m_aBalanceLabel = ElementFactory.CreateLabel(string.Empty, true);
			m_aBalanceLabel.Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Small);
			m_aBalanceLabel.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
			m_aBalanceLabel.Alignment = NSTextAlignment.Right;
			m_aBalanceLabel.Hidden = true;
			AddSubview(m_aBalanceLabel);

			// Sets the fonts for normal size.
			SetBig(false);
			}

		/// <summary>
		/// The font of the amount: large for a big pad.
		/// </summary>
		public static NSFont GetFont(bool fBig)
			{
			return AppThemeImplBase<NSColor>.Singleton.GetFont(fBig ? AppThemeFonts.Large : AppThemeFonts.BasicText);
			}

		/// <summary>
		/// Shows the amount large or in normal size.
		/// </summary>
		public void SetBig(bool fBig)
			{
			m_fBig = fBig;
			NSFont aFont = GetFont(fBig);
			m_aAmountField.Font = aFont;
			m_aCurrencyLabel.Font = aFont;
			// The line height switches between 24 and 34 (scaled to the font scale), so the
			// intrinsic height must be recomputed.
			InvalidateIntrinsicContentSize();
			NeedsLayout = true;
			}

		/// <summary>
		/// The grey text shown in the empty amount field.
		/// </summary>
		public void SetHint(string sHint)
			{
			m_aAmountField.Cell.SetPlaceHolderColorText(sHint ?? string.Empty);
			}

		/// <summary>
		/// True to hide the currency.
		/// </summary>
		public bool CurrencyHidden
			{
			get { return m_aCurrencyLabel.Hidden; }
			set
				{
				m_aCurrencyLabel.Hidden = value;
				// The currency sits on the amount line, so only the layout changes, not the
				// height.
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// The currency shown right of the amount.
		/// </summary>
		public string CurrencyString
			{
			get { return m_aCurrencyLabel.StringValue; }
			set
				{
				m_aCurrencyLabel.StringValue = value ?? string.Empty;
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// True to hide the balance line.
		/// </summary>
		public bool BalanceHidden
			{
			get { return m_aBalanceLabel.Hidden; }
			set
				{
				// Only on a real change, since the height depends on the balance line.
				if (value != m_aBalanceLabel.Hidden)
					{
					m_aBalanceLabel.Hidden = value;
					InvalidateIntrinsicContentSize();
					NeedsLayout = true;
					}
				}
			}

		/// <summary>
		/// The balance line below the amount.
		/// </summary>
		public string BalanceString
			{
			get { return m_aBalanceLabel.StringValue; }
			// No relayout: the label's frame does not depend on its text.
			set { m_aBalanceLabel.StringValue = value ?? string.Empty; }
			}

		/// <summary>
		/// The prefixes the user can pick (null or empty: no prefix pop-up).
		/// </summary>
		public void SetPrefixChoices(string[] vsChoices)
			{
			// Kept to map the pop-up index back to a string.
			m_vsPrefixChoices = vsChoices;
			m_aPrefixButton.RemoveAllItems();
			if (vsChoices != null && vsChoices.Length > 0)
				{
				m_aPrefixButton.AddItems(vsChoices);
				m_aPrefixButton.Hidden = false;
				}
			else
				{
				m_aPrefixButton.Hidden = true;
				}
			NeedsLayout = true;
			}

		/// <summary>
		/// Shows the given prefix as picked.
		/// </summary>
		public void SetPrefixChoice(string sChoice)
			{
			// With duplicate choices the first match is picked; an unknown or null choice leaves
			// the selection as it is.
			int nIndex = m_vsPrefixChoices == null || sChoice == null ? -1 : Array.IndexOf(m_vsPrefixChoices, sChoice);
			if (nIndex >= 0)
				{
				m_aPrefixButton.SelectItem(nIndex);
				}
			}

		/// <summary>
		/// The picked prefix, or null.
		/// </summary>
		public string SelectedPrexfix
			{
			get
				{
				int nIndex = (int)m_aPrefixButton.IndexOfSelectedItem;
				// No choices or no selection (index −1) gives null.
				if (m_vsPrefixChoices == null || nIndex < 0 || nIndex >= m_vsPrefixChoices.Length)
					{
					return null;
					}
				return m_vsPrefixChoices[nIndex];
				}
			}

		/// <summary>
		/// The text of the amount field.
		/// </summary>
		public string Text
			{
			get { return m_aAmountField.StringValue; }
			set { m_aAmountField.StringValue = value ?? string.Empty; }
			}

		/// <summary>
		/// Shows a new amount text, but leaves the field alone while the user types an amount of the same value.
		/// </summary>
		public void CarefullyUpdateTextField(string sText)
			{
			sText = sText ?? string.Empty;
			if (m_aAmountField.StringValue == sText)
				{
				return;
				}
			// While the user types, a new text of the same value is ignored so the field is not
			// rewritten under the cursor: typed "12,5" stays when "12,50" arrives. Text that is no
			// amount also stays when the new text is empty. Values are compared at 8 decimals, and
			// empty counts as 0.
			if (_IsEditing)
				{
				decimal nTyped = FormAmount.Evaluate(m_aAmountField.StringValue, 8);
				decimal nNew = string.IsNullOrEmpty(sText) ? 0M : FormAmount.Evaluate(sText, 8);
				if (nTyped == nNew || (nTyped == decimal.MinValue && string.IsNullOrEmpty(sText)))
					{
					return;
					}
				}
			m_aAmountField.StringValue = sText;
			}

		/// <summary>
		/// Puts the focus into the amount field.
		/// </summary>
		public void Select()
			{
			if (m_aAmountField.Window != null)
				{
				m_aAmountField.Window.MakeFirstResponder(m_aAmountField);
				}
			}

		/// <summary>
		/// Lets the user edit the amount and the prefix, or not.
		/// </summary>
		public void SetEnabled(bool fEnabled)
			{
			m_aAmountField.Editable = fEnabled;
			m_aAmountField.Bezeled = fEnabled;
			// Still selectable so the amount can be copied while not editable; without the bezel
			// it reads as plain text.
			m_aAmountField.Selectable = true;
			m_aPrefixButton.Enabled = fEnabled;
			}

		/// <summary>
		/// The first view of the pad in the Tab order.
		/// </summary>
		public NSView GetKeyView()
			{
			if (!m_aPrefixButton.Hidden)
				{
				// Tab goes from the prefix to the amount field.
				m_aPrefixButton.NextKeyView = m_aAmountField;
				return m_aPrefixButton;
				}
			return m_aAmountField;
			}

		/// <summary>
		/// The view after the pad in the Tab order.
		/// </summary>
		public void SetNextKeyView(NSView aView)
			{
			m_aAmountField.NextKeyView = aView;
			}

		/// <summary>
		/// The height of the pad: the amount line, and the balance line when shown.
		/// </summary>
		public override CGSize IntrinsicContentSize
			{
			get
				{
				nfloat nHeight = _LineHeight;
				if (!m_aBalanceLabel.Hidden)
					{
					nHeight += BALANCEHEIGHT;
					}
				return new CGSize(-1, nHeight); // -1: no intrinsic width (NSView.NoIntrinsicMetric)
				}
			}

		/// <summary>
		/// Places prefix, amount, currency and balance.
		/// </summary>
		public override void Layout()
			{
			nfloat nLineHeight = _LineHeight;
			// The view is not flipped: the balance line is at the bottom and the amount line above
			// it.
			nfloat nLineY = m_aBalanceLabel.Hidden ? 0 : BALANCEHEIGHT;
			nfloat nLeft = 0;
			nfloat nRight = Bounds.Width;

			if (!m_aPrefixButton.Hidden)
				{
				// The prefix keeps the normal height and is centered on the line: a big line of 34
				// at scale 1 gives (34 − 24) / 2 = 5.
				m_aPrefixButton.Frame = new CGRect(0, nLineY + (nLineHeight - HEIGHT_NORMAL) / 2, PREFIXWIDTH, HEIGHT_NORMAL);
				nLeft = PREFIXWIDTH + PADDING;
				}
			if (!m_aCurrencyLabel.Hidden)
				{
				// Laid out from the right edge: width 300 and a currency 30 + 4 wide put the label
				// at 266 and end the amount field at 258.
				nfloat nCurrencyWidth = TextView.WidthOfText(m_aCurrencyLabel.StringValue, m_aCurrencyLabel.Font) + 4;
				nfloat nCurrencyHeight = TextView.HeightOfText(m_aCurrencyLabel.StringValue, 9999, m_aCurrencyLabel.Font);
				nRight -= nCurrencyWidth;
				m_aCurrencyLabel.Frame = new CGRect(nRight, nLineY + (nLineHeight - nCurrencyHeight) / 2, nCurrencyWidth, nCurrencyHeight);
				nRight -= PADDING;
				}
			// The field keeps at least 1 pt of width even when prefix and currency leave no room.
			m_aAmountField.Frame = new CGRect(nLeft, nLineY, (nfloat)Math.Max(1, (double)(nRight - nLeft)), nLineHeight);

			if (!m_aBalanceLabel.Hidden)
				{
				// The balance starts under the amount field, not under the prefix.
				m_aBalanceLabel.Frame = new CGRect(nLeft, 0, (nfloat)Math.Max(1, (double)(Bounds.Width - nLeft)), BALANCEHEIGHT);
				}
			base.Layout();
			}

		/// <summary>
		/// Removes the handlers of the controls.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			// Handlers are removed only on explicit disposal.
			if (fDisposing)
				{
				m_aPrefixButton.Activated -= PrefixButton_Activated;
				m_aAmountField.Changed -= AmountField_Changed;
				m_aAmountField.EditingEnded -= AmountField_EditingEnded;
				}
			base.Dispose(fDisposing);
			}

		private nfloat _LineHeight
			{
			// Scaled by the theme's font scale so the line grows with the font.
			get { return (nfloat)AppThemeImplBase<NSColor>.Singleton.ScaleToFontScale(m_fBig ? HEIGHT_BIG : HEIGHT_NORMAL); }
			}

		private bool _IsEditing
			{
			// A field editor is attached only while the field is being edited.
			get { return m_aAmountField.CurrentEditor != null; }
			}

		private void PrefixButton_Activated(object sender, EventArgs e)
			{
			PrefixItemSelected?.Invoke(this, EventArgs.Empty);
			}

		private void AmountField_Changed(object sender, EventArgs e)
			{
			Changed?.Invoke(this, EventArgs.Empty);
			}

		private void AmountField_EditingEnded(object sender, EventArgs e)
			{
			LostFocus?.Invoke(this, EventArgs.Empty);
			}
		}
	}
