using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// A text field whose text can start a bit in from the left edge (<see cref="PaddingLeft"/>).
	/// </summary>
	public class TextField : NSTextField
		{
		private nfloat m_nPaddingLeft;

		/// <summary>
		/// Creates an empty text field.
		/// </summary>
		public TextField()
			{
			}

		/// <summary>
		/// Creates a text field with the given frame.
		/// </summary>
		public TextField(CGRect aFrame) : base(aFrame)
			{
			}

		/// <summary>
		/// Space left of the text, in points.
		/// </summary>
		public nfloat PaddingLeft
			{
			get { return m_nPaddingLeft; }
			set
				{
				// Only a real change invalidates the intrinsic size and redraws.
				if (value != m_nPaddingLeft)
					{
					m_nPaddingLeft = value;
					InvalidateIntrinsicContentSize();
					NeedsDisplay = true;
					}
				}
			}

		/// <summary>
		/// The natural size of the field, widened by the padding.
		/// </summary>
		public override CGSize IntrinsicContentSize
			{
			get
				{
				CGSize aSize = base.IntrinsicContentSize;
				// A negative width is AppKit's "no intrinsic width", so the padding is only added
				// to a real width. For example, 80 with a padding of 4 gives 84.
				if (aSize.Width >= 0)
					{
					aSize.Width += m_nPaddingLeft;
					}
				return aSize;
				}
			}
		}
	}
