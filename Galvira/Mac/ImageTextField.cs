using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A text with an image before it.
	/// </summary>
	public class ImageTextField : NSView
		{
		private NSImageView m_aImageView;
		private NSTextField m_aTextField;
		private nfloat m_nPadding = 4;

		/// <summary>
		/// Creates an empty field.
		/// </summary>
		public ImageTextField() : base(new CGRect(0, 0, 100, 24))
			{
			m_aImageView = new NSImageView(new CGRect(0, 0, 0, 0));
			AddSubview(m_aImageView);
			m_aTextField = NSTextField.CreateLabel(string.Empty);
			AddSubview(m_aTextField);
			_Arrange();
			}

		/// <summary>Space between the image and the text.</summary>
		public nfloat Padding
			{
			get { return m_nPadding; }
			set { m_nPadding = value; _Arrange(); }
			}

		/// <summary>The text field.</summary>
		public NSTextField TextField
			{
			get { return m_aTextField; }
			}

		/// <summary>
		/// Sets the text.
		/// </summary>
		public void SetText(string sText)
			{
			m_aTextField.StringValue = sText ?? string.Empty;
			_Arrange();
			}

		/// <summary>
		/// Sets the image (null: none).
		/// </summary>
		public void SetImage(NSImage aImage)
			{
			m_aImageView.Image = aImage;
			_Arrange();
			}

		public override void SetFrameSize(CGSize newSize)
			{
			base.SetFrameSize(newSize);
			_Arrange();
			}

		private void _Arrange()
			{
			if (m_aTextField == null)
				return;
			NSImage aImage = m_aImageView.Image;
			nfloat nImageWidth = aImage == null ? 0 : aImage.Size.Width;
			nfloat nImageHeight = aImage == null ? 0 : aImage.Size.Height;
			m_aImageView.Frame = new CGRect(0, (Frame.Height - nImageHeight) / 2, nImageWidth, nImageHeight);
			nfloat nX = aImage == null ? 0 : nImageWidth + m_nPadding;
			m_aTextField.Frame = new CGRect(nX, 0, (nfloat)Math.Max(0, (double)(Frame.Width - nX)), Frame.Height);
			}
		}
	}
