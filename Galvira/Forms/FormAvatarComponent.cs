/*
 * Holds an avatar image as JPEG bytes and a placeholder text for a form. Each property raises its
 * change event only when it is given a different value. SelectImageFromFile opens the file and
 * hands the stream to SelectImage. SelectImage decodes the stream, passes the image to
 * Galvira.Mac.Image.CenterSquare with MAXSIZE_PIXELS, encodes it as JPEG and stores the bytes
 * through ImageData, so listeners are notified. ConfirmDeleteImage clears the data only after the
 * user confirms.
 */
using System;
using Foundation;
using AppKit;

namespace Galvira.Forms {

	// ---------------------------------------------------------------------------
	public class FormAvatarComponent : FormComponentImpl {

		// EVENTS
		// ---------------------------------------------------------------------------
		public event EventHandler ImageDataChanged;
		public event EventHandler PlaceholderTextChanged;

		/// <summary>
		/// Public and mutable, and read on every SelectImage call, so a change affects only images
		/// selected afterwards.
		/// </summary>
		public int MAXSIZE_PIXELS= 384;
		
		// CONSTRUCTION
		// ---------------------------------------------------------------------------
		public FormAvatarComponent(FormPanelImpl aPanel) : base (aPanel) {
		}
		
		// ACCESSORS
		// ---------------------------------------------------------------------------
		public byte[] ImageData {
			get { return m_vbImageData; }
			set {
				// Arrays compare by reference, so a new array with identical bytes still raises
				// ImageDataChanged, while reassigning the same instance does not.
				if (value != m_vbImageData) {
					m_vbImageData= value;
					OnImageDataChanged(EventArgs.Empty);
				}
			}
		}

		public string PlaceholderText {
			get { return m_sPlaceholderText; }
			set {
				if (value != m_sPlaceholderText) {
					m_sPlaceholderText= value;
					OnPlaceholderTextChanged(EventArgs.Empty);
				}
			}
		}

		public void SelectImageFromFile(string sFilePath) {
			// A path that does not exist is ignored without an alert; the catch covers failures
			// both while opening the file and inside SelectImage.
			if (System.IO.File.Exists(sFilePath)) {
				try {
					using(System.IO.FileStream aStream= System.IO.File.OpenRead(sFilePath)) {
						SelectImage(aStream);
					}
				} catch {
					Form.ShowAlert(sFilePath, Galvira.Txt.Get("FormAvatarComponent_FileError"), null);
				}
			}
		}

		public void SelectImage(System.IO.Stream aStream) {
			NSImage aImage= NSImage.FromStream(aStream);
			// A stream that cannot be decoded leaves ImageData and its event untouched.
			if (aImage == null) {
				return;
			}

			// resize if necessary
			Galvira.Mac.Image.CenterSquare(aImage,MAXSIZE_PIXELS);

			var aData= Galvira.Mac.Image.ToJpeg(aImage);
			ImageData= aData.ToArray();
		}

		public void ConfirmDeleteImage() {
			Form.ShowConfirm(null, Galvira.Txt.Get("FormAvatarComponent_ConfirmRemoveImage"), () => {
				// Runs only from the confirm callback; assigning null raises ImageDataChanged
				// unless the data was already null.
				ImageData= null;
			}, null);
		}

		// FormComponent ACCESSORS
		// ---------------------------------------------------------------------------
		public override string Text {
			// Text reports the placeholder text, and the setter discards whatever is assigned.
			get { return m_sPlaceholderText; }
			set { }
		}

		public override bool IsEmpty {
			// Reports non-empty even while ImageData is null.
			get { return false; }
		}
		
		// ---------------------------------------------------------------------------
		protected virtual void OnImageDataChanged(EventArgs e) {
			if (ImageDataChanged!=null) {
				ImageDataChanged(this,e);
			}
		}

		protected virtual void OnPlaceholderTextChanged(EventArgs e) {
			if (PlaceholderTextChanged!=null) {
				PlaceholderTextChanged(this,e);
			}
		}

		// DATA
		// ---------------------------------------------------------------------------
		private byte[]									m_vbImageData;
		private string									m_sPlaceholderText;
	
	}
}
