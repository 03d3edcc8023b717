using System;
using System.Globalization;
using System.Text;

namespace Galvira.Forms
	{
	/// <summary>
	/// Reads, formats and checks money amounts as the user types them (current culture).
	/// The text may be a small sum like "12,50 + 3" (operators + - * / and brackets), as on a calculator pad.
	/// </summary>
	public static class FormAmount
		{
		/// <summary>
		/// The largest amount a form accepts.
		/// </summary>
		public const decimal MAXAMOUNT = 999999999999M;

		/// <summary>
		/// The value of the text, rounded to the given number of decimals; decimal.MinValue if the text is no amount.
		/// </summary>
		public static decimal Evaluate(string sText, int nDecimals)
			{
			// Empty or blank text is no amount; decimal.MinValue marks every failure.
			if (string.IsNullOrWhiteSpace(sText))
				{
				return decimal.MinValue;
				}
			try
				{
				var aParser = new Parser(sText, CultureInfo.CurrentCulture.NumberFormat);
				decimal nValue = aParser.ParseExpression();
				// Text left after a full expression, as in "5 5" or "3)", makes the whole text
				// invalid.
				if (!aParser.AtEnd)
					{
					return decimal.MinValue;
					}
				// Math.Round accepts only 0 to 28 decimals; other counts leave the value
				// unrounded. With 2 decimals "10/3" gives 3.33 and 2.345 gives 2.35.
				if (nDecimals >= 0 && nDecimals <= 28)
					{
					nValue = Math.Round(nValue, nDecimals, MidpointRounding.AwayFromZero);
					}
				return nValue;
				}
			catch (FormatException)
				{
				return decimal.MinValue;
				}
			catch (OverflowException)
				{
				return decimal.MinValue;
				}
			catch (DivideByZeroException)
				{
				return decimal.MinValue;
				}
			}

		/// <summary>
		/// The amount as text with group separators and at least <paramref name="nMinDecimals"/>, at most <paramref name="nMaxDecimals"/> decimals.
		/// </summary>
		public static string FormatAmount(decimal nAmount, int nMinDecimals, int nMaxDecimals)
			{
			if (nMinDecimals < 0)
				{
				nMinDecimals = 0;
				}
			if (nMaxDecimals < nMinDecimals)
				{
				nMaxDecimals = nMinDecimals;
				}
			// Rounded away from zero first, with the count capped at 28 for Math.Round.
			nAmount = Math.Round(nAmount, Math.Min(nMaxDecimals, 28), MidpointRounding.AwayFromZero);

			// Min 2 and max 4 give "#,##0.00##", so 1234.5 shows as 1,234.50 in an en-US culture.
			var aFormat = new StringBuilder("#,##0");
			if (nMaxDecimals > 0)
				{
				aFormat.Append('.');
				aFormat.Append('0', nMinDecimals);
				aFormat.Append('#', nMaxDecimals - nMinDecimals);
				}
			return nAmount.ToString(aFormat.ToString(), CultureInfo.CurrentCulture);
			}

		/// <summary>
		/// Checks an amount: null if it is fine, else the text that says what is wrong.
		/// </summary>
		/// <param name="nAmount">The amount (decimal.MinValue: the text was no amount).</param>
		/// <param name="fNonZero">True if zero is not allowed.</param>
		/// <param name="nDecimals">The most decimals allowed.</param>
		public static string ValidateAmount(decimal nAmount, bool fNonZero, int nDecimals)
			{
			// The failure marker is caught here first, along with negative amounts and amounts
			// above MAXAMOUNT.
			if (nAmount == decimal.MinValue || nAmount < 0M || nAmount > MAXAMOUNT)
				{
				return Txt.Get("FormCalcPadComponent_InvalidAmount");
				}
			if (fNonZero && nAmount == 0M)
				{
				return Txt.Get("FormCalcPadComponent_InvalidZeroAmount");
				}
			// An amount with too many decimals changes when rounded: 1.005 with 2 decimals fails,
			// while 1.50 with 1 passes because decimal equality ignores trailing zeros.
			if (nDecimals >= 0 && nDecimals <= 28 && Math.Round(nAmount, nDecimals) != nAmount)
				{
				return Txt.Get("FormCalcPadComponent_InvalidAmount");
				}
			return null;
			}

		/// <summary>
		/// Reads a sum of amounts: expression = term {(+|-) term}, term = factor {(*|/) factor}, factor = [-|+] (number | "(" expression ")").
		/// </summary>
		private sealed class Parser
			{
			private readonly string m_sText;
			private readonly NumberFormatInfo m_aFormat;
			private int m_nPos;

			public Parser(string sText, NumberFormatInfo aFormat)
				{
				m_sText = sText;
				m_aFormat = aFormat;
				}

			public bool AtEnd
				{
				get
					{
					_SkipSpace();
					return m_nPos >= m_sText.Length;
					}
				}

			public decimal ParseExpression()
				{
				decimal nValue = _ParseTerm();
				while (true)
					{
					_SkipSpace();
					if (_Take('+'))
						{
						nValue += _ParseTerm();
						}
					else if (_Take('-') || _Take('\u2212'))
						{
						nValue -= _ParseTerm();
						}
					else
						{
						return nValue;
						}
					}
				}

			private decimal _ParseTerm()
				{
				decimal nValue = _ParseFactor();
				while (true)
					{
					_SkipSpace();
					if (_Take('*') || _Take('\u00D7'))
						{
						nValue *= _ParseFactor();
						}
					else if (_Take('/') || _Take(':') || _Take('\u00F7'))
						{
						nValue /= _ParseFactor();
						}
					else
						{
						return nValue;
						}
					}
				}

			private decimal _ParseFactor()
				{
				_SkipSpace();
				// Signs are unary and nest, so "--5" is 5; the Unicode minus sign counts as minus.
				if (_Take('-') || _Take('\u2212'))
					{
					return -_ParseFactor();
					}
				if (_Take('+'))
					{
					return _ParseFactor();
					}
				if (_Take('('))
					{
					decimal nValue = ParseExpression();
					_SkipSpace();
					// A missing closing bracket is a format error.
					if (!_Take(')'))
						{
						throw new FormatException();
						}
					return nValue;
					}
				return _ParseNumber();
				}

			private decimal _ParseNumber()
				{
				int nStart = m_nPos;
				string sGroup = m_aFormat.NumberGroupSeparator;
				string sDecimal = m_aFormat.NumberDecimalSeparator;
				while (m_nPos < m_sText.Length)
					{
					char ch = m_sText[m_nPos];
					// Accepts digits, the culture's separators, and apostrophe, no-break space and
					// narrow no-break space as group marks, which are stripped before parsing. No
					// sign is read here.
					if (char.IsDigit(ch) || string.CompareOrdinal(m_sText, m_nPos, sDecimal, 0, sDecimal.Length) == 0 ||
						string.CompareOrdinal(m_sText, m_nPos, sGroup, 0, sGroup.Length) == 0 || ch == '\'' || ch == '\u00A0' || ch == '\u202F')
						{
						m_nPos++;
						continue;
						}
					break;
					}
				string sNumber = m_sText.Substring(nStart, m_nPos - nStart).Replace("'", "").Replace("\u00A0", "").Replace("\u202F", "");
				// Nothing number-like, as after the trailing operator in "5 +", is a format error.
				if (sNumber.Length == 0)
					{
					throw new FormatException();
					}
				// A number too large throws OverflowException, which Evaluate turns into the
				// failure marker.
				return decimal.Parse(sNumber, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, m_aFormat);
				}

			private bool _Take(char ch)
				{
				if (m_nPos < m_sText.Length && m_sText[m_nPos] == ch)
					{
					m_nPos++;
					return true;
					}
				return false;
				}

			private void _SkipSpace()
				{
				// Only spaces and tabs are skipped.
				while (m_nPos < m_sText.Length && (m_sText[m_nPos] == ' ' || m_sText[m_nPos] == '\t'))
					{
					m_nPos++;
					}
				}
			}
		}
	}
