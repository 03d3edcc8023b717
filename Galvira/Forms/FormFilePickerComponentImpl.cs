/*
 * File path entry with a picker button that opens an NSOpenPanel. Typing and panel choices both
 * set FilePath, and OnFileSelected writes FilePath back into the field. The tab order runs from
 * the field to the picker button to the next component.
 */
using System;
using System.IO;
using Foundation;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms
{
    internal class FormFilePickerComponentImpl : FormFilePickerComponent
    {
		private NSTextField          m_aPathField;
		private NSButton             m_aPickerButton;		
		private NSButton             m_aMandatoryButton;

		public FormFilePickerComponentImpl(FormAccessory nAccessory, FormPanelImpl aPanel) : base(aPanel)
		{		
			// Subscribing to Activated below requires a button, so nAccessory must not be
			// FormAccessory.None.
			m_aPickerButton = CreateAccessoryButton(nAccessory);
			m_aPathField = FormComponentFactoryImpl.CreateTextField();

			m_aMandatoryButton = CreateMandatoryButton();

			SetComponentView(m_aPathField, m_aMandatoryButton, m_aPickerButton);

			m_aPickerButton.Activated += this.OnPickerButton_Clicked;

			m_aPathField.Changed += this.PathField_Changed;

			SetUpMandatoryButton(m_aMandatoryButton);

			SetAccessibilty();
		}

		protected override void Dispose(bool fDisposing)
		{
			if(m_aPickerButton!=null)
				{
				m_aPickerButton.Activated -= this.OnPickerButton_Clicked;
				}

			base.Dispose(fDisposing);			
		}

		protected override void OnFileSelected(System.EventArgs e)
		{
			base.OnFileSelected(e);
			this.m_aPathField.StringValue = FilePath != null ? FilePath : string.Empty;
		}

		private void OnPickerButton_Clicked(object sender, EventArgs e)
		{
			NSOpenPanel aOpenPanel = NSOpenPanel.OpenPanel;
			
			// The panel starts in the directory of the current path only when that path names an
			// existing file.
			if ((!string.IsNullOrEmpty(m_aPathField.StringValue)) && (File.Exists(m_aPathField.StringValue)))
				aOpenPanel.DirectoryUrl = NSUrl.FromFilename(Path.GetDirectoryName(m_aPathField.StringValue));

			// Run dialog
			if (aOpenPanel.RunModal() < 1)
				return;

			// Update logic
			string sNewPath = string.Empty;
			// A modal response below 1 has already returned, leaving FilePath unchanged. Any
			// exception while reading the panel URL leaves the path empty, and that empty path is
			// still assigned.
			try
				{
				sNewPath = aOpenPanel.Url.Path != null ? aOpenPanel.Url.Path : string.Empty;
				}
			catch (Exception)
				{
				}
			this.FilePath = sNewPath;
		}

        public override NSView GetControl()
        {
			return m_aPathField;
        }

        protected override void SetAccessibilty()
        {
			base.SetAccessibilty();
        }

        public override nfloat GetComponentHeight()
        {
			return m_aPathField.Frame.Height;
		}
		
		/// <summary>
		/// Links the field to the picker button; SetNextKeyView then continues the chain from the
		/// button.
		/// </summary>
		public override void InitKeyView()
		{
			m_aPathField.NextKeyView = m_aPickerButton;
		}

		public override NSView GetKeyView()
		{
			return m_aPathField;
		}

		public override void SetNextKeyView(NSView aView)
		{
			m_aPickerButton.NextKeyView = aView;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			bool fEnabled = this.EffectiveEnabled;
			m_aPickerButton.Enabled = fEnabled;
			
			m_aPathField.Editable = fEnabled;			
			m_aPathField.Bezeled = fEnabled;

			base.OnEnabledChanged(e);
		}

		#region *** Actions ***

		private void PathField_Changed(object obj, EventArgs args)
		{
			// Every text change in the field updates FilePath immediately.
			this.FilePath = m_aPathField.StringValue;
		}

		#endregion

	}
}
