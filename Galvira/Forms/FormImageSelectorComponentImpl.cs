/*
 * A pop-up button form component that lets the user pick one of the component's ImageItems, each
 * shown as an icon with text, plus a read-only text field that mirrors the choice. When the
 * component is not Mandatory, the menu starts with a null entry and a separator, so menu indices
 * run two ahead of ImageItems indices, and both selection handlers apply that offset. Changes to
 * the images, the null choice or the image height rebuild the whole menu through _CreateItems.
 * Every selection or state change ends by refreshing the read-only view through SetReadOnlyValue.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.Mac;

namespace Galvira.Forms
{
	public class FormImageSelectorComponentImpl : FormImageSelectorComponent
	{
		#region Construction

		/// <summary>
		/// Builds the pop-up, the mandatory button and the read-only field, then hands all of them
		/// to the base class. The Activated handler hooked here is removed again in Dispose.
		/// </summary>
		public FormImageSelectorComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			m_aCombo = FormComponentFactoryImpl.CreateNSPopUpButton();
			m_aCombo.PullsDown = false;
			m_aCombo.Cell = new ImageSelectorPopupCell();

			m_aMandatoryButton = CreateMandatoryButton();
			m_aReadOnlyView = ElementFactory.CreateImageTextField();
			m_aReadOnlyView.Bezeled = false;
		
			SetComponentView(m_aCombo, m_aMandatoryButton, null, m_aReadOnlyView);

			SetUpMandatoryButton(m_aMandatoryButton);
			m_aCombo.Activated += Combo_ItemSelected;

			SetAccessibilty();
		}


		/// <summary>
		/// Always writes to m_aReadOnlyView, whatever view is passed in. A selected item shows its
		/// text and icon. With no selection, a non-mandatory field shows the null-case title and
		/// icon, and a mandatory field shows blank text and no image.
		/// </summary>
		public override void SetReadOnlyValue(NSView aReadOnly)
		{
			var aImageItem = SelectedImageItem;

			if (aImageItem == null)
			{
				if (!Mandatory)
				{
					m_aReadOnlyView.StringValue = NullCaseTitle ?? String.Empty;
					var sName = NullCaseIconName;
					m_aReadOnlyView.LeftImage = Form.GetImage(sName);
				}
				else
				{
					m_aReadOnlyView.StringValue = String.Empty;
					m_aReadOnlyView.LeftImage = null;
				}
			}
			else
			{
				// The text falls back from PrimaryText to IconName: an item with a null
				// PrimaryText and the icon name "x" displays "x".
				m_aReadOnlyView.StringValue = aImageItem.PrimaryText ?? aImageItem.IconName ?? String.Empty;

				var sName = aImageItem.IconName;
				m_aReadOnlyView.LeftImage = Form.GetImage(sName);
			}
			// Runs a layout pass after every refresh, because the new text or image can change the
			// field's size.
			Form.Layout();
		}


		/// <summary>
		/// Unhooks Activated before the base class disposes, so a late activation cannot call
		/// Combo_ItemSelected on a disposed component.
		/// </summary>
		protected override void Dispose(bool fDisposing)
		{
			if (m_aCombo != null)
			{
				m_aCombo.Activated -= Combo_ItemSelected;
			}

			base.Dispose(fDisposing);
		}

		#endregion



		#region FormComponent Members

		public override NSView GetControl()
		{
			return m_aCombo;
		}
		

		/// <summary>
		/// The read-only field is sized to its content, and the pop-up takes its natural height.
		/// Its previous width is put back, so this measurement never changes the width set by
		/// layout.
		/// </summary>
		public override nfloat GetComponentHeight()
		{
			m_aReadOnlyView.SizeToFit();

			var aSize = m_aCombo.Frame.Size;
			m_aCombo.SizeToFit();
			m_aCombo.SetFrameSize(new CGSize(aSize.Width, m_aCombo.Frame.Height));
			
			return m_aCombo.Frame.Height;
		}


		public override NSView GetKeyView()
		{
			return m_aCombo;
		}


		public override void SetNextKeyView(NSView aView)
		{
			m_aCombo.NextKeyView = aView; 
		}


    /// <summary>
    /// Each of these handlers ends with SetReadOnlyValue, so the read-only field stays in step with
    /// the control's state.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      m_aCombo.Enabled = EffectiveEnabled;
      base.OnEnabledChanged(e);
      SetReadOnlyValue(m_aReadOnlyView);
    }


    protected override void OnImagesChanged(EventArgs e)
    {
      _CreateItems();
      SetReadOnlyValue(m_aReadOnlyView);
    }

    protected override void OnNullChoiceChanged(EventArgs e)
		{
			base.OnNullChoiceChanged (e);
			_CreateItems();
			SetReadOnlyValue(m_aReadOnlyView);
		}


		protected override void OnImageHeightChanged(EventArgs e)
		{
			base.OnImageHeightChanged(e);
			_CreateItems();
			SetReadOnlyValue(m_aReadOnlyView);
		}


		/// <summary>
		/// Builds a new menu every time and replaces the old one. Every ImageItems entry,
		/// separators included, adds exactly one menu item. This keeps popup index = ImageItems
		/// index + 2 when not Mandatory, and + 0 when Mandatory.
		/// </summary>
		void _CreateItems()
		{
			// below code fixes a nasty bug where the picture would be to the right of the text
			// strangely this wasn't an issue when data was only set via the bindings.

			var aMenu = new NSMenu("ImageMenu");

			if (!Mandatory)
      {
        var anItem = new NSMenuItem();
        anItem.Title = NullCaseTitle ?? String.Empty;

        var sImageName = NullCaseIconName;
        if (!String.IsNullOrEmpty(sImageName))
        {
          anItem.Image = _GetImage(sImageName);
        }

        aMenu.AddItem(anItem);
        aMenu.AddItem(NSMenuItem.SeparatorItem);
			}

			foreach (var anImageItem in ImageItems)
      {
        if (anImageItem.IsSeparator)
        {
          var aSeparatorItem = NSMenuItem.SeparatorItem;
          // A separator item still takes its title from PrimaryText, so it fills one index slot
          // like any other entry.
          aSeparatorItem.Title = anImageItem.PrimaryText ?? String.Empty;
          aMenu.AddItem(aSeparatorItem);
          continue;
        }

        var anItem = new NSMenuItem();
        anItem.Title = anImageItem.PrimaryText;
        var sImageName = anImageItem.IconName;
        if (sImageName != null)
        {
          anItem.Image = _GetImage(sImageName);
        }
        aMenu.AddItem(anItem);
      }

			m_aCombo.Menu = aMenu;
		}


		/// <summary>
		/// A null or empty name gives null. Otherwise the image comes from Form.GetImage and is
		/// scaled to ImageHeight, unless ImageHeight is -1, in which case the loaded size is kept.
		/// </summary>
		NSImage _GetImage(string sImageName)
		{
			if (!String.IsNullOrEmpty(sImageName))
			{
				var aImage = Form.GetImage(sImageName);

				if (ImageHeight != -1 && aImage != null)
				{
					aImage = Image.ResizeToHeight(aImage, ImageHeight);
				}
				return aImage;
			}
			else
			{
				return null;
			}
		}



		/// <summary>
		/// Maps the popup index back to an item. When not Mandatory, index 0 clears the selection
		/// and index 3 selects ImageItems[1]. When Mandatory, index 3 selects ImageItems[3].
		/// </summary>
		protected void Combo_ItemSelected(object obj, EventArgs e)
		{
			// if it's null hack
      var nItems = Mandatory ? 0 : 2; // one item for null and one for separator
      if (!Mandatory && m_aCombo.IndexOfSelectedItem == 0)
      {
        SelectedImageItem = null;

      }
      else
      {
        var nIndex = (int)m_aCombo.IndexOfSelectedItem;
        SelectedImageItem = ImageItems[nIndex - nItems];
      }

      SetReadOnlyValue(m_aReadOnlyView);
		}


    /// <summary>
    /// The reverse mapping: when not Mandatory, ImageItems[1] selects popup index 3, and a null
    /// selection selects the null entry at 0.
    /// </summary>
    protected override void OnSelectedImageChanged(EventArgs e)
    { 
      // if it's null hack
      if (!Mandatory && SelectedImageItem == null)
      {
        m_aCombo.SelectItem(0);
      }
      else
      {
        var nItems = Mandatory? 0:2; // One item for null and one for separator
        var nIndex = Array.IndexOf(ImageItems, SelectedImageItem);
        m_aCombo.SelectItem(nIndex + nItems);
      }

      base.OnSelectedImageChanged(e);
			SetReadOnlyValue(m_aReadOnlyView);
    }
    #endregion


    #region Private Member Variables

    /// <summary>
    /// Serves as the control, the key view and the target of keyboard navigation.
    /// </summary>
    NSPopUpButton m_aCombo;
    NSButton m_aMandatoryButton;
    TextFieldImage m_aReadOnlyView;

    #endregion
  }
}
