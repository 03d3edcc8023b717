/*
 * Checks the form rules on a panel that builds only a text and a date component, each test making
 * a new panel once the test host has started. Text validation is checked message by message,
 * amounts are parsed, formatted and validated under the invariant culture, and the date component
 * is held to its range before its calendar popover is driven by console commands and read back
 * from the console output.
 */
using System;
using System.Globalization;
using System.IO;
using AppKit;
using CoreGraphics;
using Galvira.Forms;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// The rules the forms rest on: component validation, amounts, date ranges.
	/// </summary>
	public class FormRulesTests
	{
		/// <summary>A panel that only builds its components.</summary>
		class RulesPanel : FormPanelImpl
		{
			public FormTextComponent Text;
			public FormDateComponent Date;

			protected override void OnFormCreate()
			{
				Text = AddTextComponent("Code");
				Date = AddDatePickerComponent("Date");
			}
		}

		/// <summary>
		/// Each call builds a new panel, so the settings one test puts on its components don't
		/// reach another test.
		/// </summary>
		static RulesPanel _CreatePanel()
		{
			TestHost.Start();
			var aPanel = new RulesPanel();
			aPanel.Create(true, new CGSize(600, 400), new FormToolbarComponentFactory());
			return aPanel;
		}

		[Fact]
		public void TextComponent_ValidatesMandatoryLengthAndCharset()
		{
			FormTextComponent aText = _CreatePanel().Text;
			aText.Mandatory = true;
			aText.MinLength = 3;
			aText.MaxLength = 5;
			aText.Charset = "0123456789";

			// Each text breaks one rule only: "12a4" has four characters, within 3 to 5, so just
			// the charset message applies, naming the character a.
			aText.Text = "";
			Assert.False(aText.Validate());
			Assert.Equal("This field is required.", aText.ErrorText);

			aText.Text = "12";
			Assert.False(aText.Validate());
			Assert.Equal("At least 3 characters are required.", aText.ErrorText);

			aText.Text = "123456";
			Assert.False(aText.Validate());
			Assert.Equal("At most 5 characters are allowed.", aText.ErrorText);

			aText.Text = "12a4";
			Assert.False(aText.Validate());
			Assert.Equal("These characters are not allowed: a", aText.ErrorText);

			aText.Text = "1234";
			Assert.True(aText.Validate());
		}

		[Fact]
		public void FormAmount_EvaluatesFormatsAndValidates()
		{
			CultureInfo aCulture = CultureInfo.CurrentCulture;
			// The invariant culture makes "." the decimal separator and "," the group separator,
			// so "12.50 + 3" parses and 1234.5 formats as "1,234.50"; the finally puts the
			// caller's culture back.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				Assert.Equal(15.50M, FormAmount.Evaluate("12.50 + 3", 2));
				// (1 + 3.7) / 2 = 4.7 / 2 = 2.35; text that is no expression, such as "12 EUR" or
				// empty text, gives decimal.MinValue.
				Assert.Equal(2.35M, FormAmount.Evaluate("(1 + 3.7) / 2", 2));
				Assert.Equal(decimal.MinValue, FormAmount.Evaluate("12 EUR", 2));
				Assert.Equal(decimal.MinValue, FormAmount.Evaluate("", 2));

				Assert.Equal("1,234.50", FormAmount.FormatAmount(1234.5M, 2, 2));
				Assert.Equal("1,234.5678", FormAmount.FormatAmount(1234.5678M, 2, 8));
				Assert.Equal("7", FormAmount.FormatAmount(7M, 0, 0));

				Assert.Null(FormAmount.ValidateAmount(12.5M, true, 2));
				Assert.Equal("The amount must not be zero.", FormAmount.ValidateAmount(0M, true, 2));
				Assert.Null(FormAmount.ValidateAmount(0M, false, 2));
				// 1.234 has three decimals, more than the 2 passed, so it is not valid;
				// decimal.MinValue, what a failed evaluation gives, is not valid either.
				Assert.Equal("The amount is not valid.", FormAmount.ValidateAmount(1.234M, false, 2));
				Assert.Equal("The amount is not valid.", FormAmount.ValidateAmount(decimal.MinValue, false, 2));
			}
			finally
			{
				CultureInfo.CurrentCulture = aCulture;
			}
		}

		[Fact]
		public void DateComponent_KeepsWithinItsRange()
		{
			FormDateComponent aDate = _CreatePanel().Date;
			aDate.SetDateRange(new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));

			// One day before and one day after the range each fail with their own message; a date
			// inside it passes.
			aDate.Date = new DateTime(2025, 12, 31);
			Assert.False(aDate.Validate());
			Assert.StartsWith("The date must not be before", aDate.ErrorText);

			aDate.Date = new DateTime(2027, 1, 1);
			Assert.False(aDate.Validate());
			Assert.StartsWith("The date must not be after", aDate.ErrorText);

			aDate.Date = new DateTime(2026, 6, 15);
			Assert.True(aDate.Validate());

			// the calendar popover opens on the component's date each time, not on that of its first opening
			var aConsole = new StringWriter();
			NSApplication.ConsoleOutput = aConsole;
			var aWindow = new NSWindow();
			aWindow.ContentView.AddSubview(aDate.GetControl());
			aWindow.MakeKeyAndOrderFront(null);
			NSApplication.ConsoleCommand("click Calendar");
			// Escape closes the first popover before the date changes, so the second click opens
			// it anew; "show" writes the controls to the console, where the picker must show
			// 03/02/2026, month first.
			NSApplication.ConsoleCommand("key #1 escape");
			aDate.Date = new DateTime(2026, 3, 2);
			NSApplication.ConsoleCommand("click Calendar");
			NSApplication.ConsoleCommand("show");
			Assert.Contains("NSDatePicker \"03/02/2026\"", aConsole.ToString());
		}
	}
}
