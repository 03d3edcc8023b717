using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
/// <summary>
/// Menu entry 0 is always the null choice, so menu index = SelectedIndex + 1. For example,
/// SelectedIndex -1 maps to entry 0 and SelectedIndex 2 maps to entry 3.
/// </summary>
internal class FormSelectorComponentImpl : FormSelectorComponent
{
	public FormSelectorComponentImpl(FormPanelImpl aPanel) : base(aPanel)
	{
		m_aCombo = ElementFactory.CreateNSPopUpButton();
		m_aCombo.WantsLayer                     = true;
		m_aCombo.AutoresizingMask               = 0;

		m_aMandatoryButton = CreateMandatoryButton();

            //now add to panel (must add to FormComponent.View) or constraints are not working as expected
        SetComponentView(m_aCombo, m_aMandatoryButton, null, null);

        m_aReadOnlyView = ElementFactory.CreateTextField();
        m_aReadOnlyView.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary;
        m_aReadOnlyView.Bezeled = false;
        m_aReadOnlyView.BackgroundColor = NSColor.Clear;

            //now add to panel (must add to FormComponent.View) or constraints are not working as expected
        FormComponentView.SetReadOnlyView(m_aReadOnlyView);

        // Activated fires on a user choice; programmatic changes go through OnSelectedIndexChanged
        // instead.
        m_aCombo.Activated += Combo_ItemSelected;

        SetUpMandatoryButton(m_aMandatoryButton);
        
		SetAccessibilty();

        // Added last in construction so it sits at menu index 0 before any items arrive.
        _AddNullChoice();
	}

	protected override void Dispose(bool fDisposing)
    {
        if (m_aCombo != null)
        {
            // Detach the handler so a disposed component gets no further selections.
            m_aCombo.Activated -= Combo_ItemSelected;
            m_aCombo.RemoveFromSuperview();
        }

        base.Dispose(fDisposing);
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        int nItemIndex = SelectedIndex;
        nItemIndex++;

        if (nItemIndex < 0 || nItemIndex >= m_aCombo.Items().Length)
        {
            nItemIndex = -1;
        }

        // An index of -1 leaves no entry selected. The popup is synced before handlers run so they
        // see a matching control.
        m_aCombo.SelectItem(nItemIndex);

        base.OnSelectedIndexChanged(e);

        _UpdateReadOnlyView();

        Form.Layout(); //layout form, because of appearance/disappearance of icon
    }


    void _UpdateReadOnlyView()
    {
        // The read-only view shows the selected primary text, or nothing.
        m_aReadOnlyView.StringValue = Text ?? String.Empty;
    }

    protected override void OnMandatoryChanged(EventArgs e)
    {
        base.OnMandatoryChanged(e);
        _RefreshNullChoice();
        _UpdateReadOnlyView();
    }

    protected override void OnNullChoiceTextChanged(EventArgs e)
    {
        base.OnNullChoiceTextChanged(e);
        _RefreshNullChoice();
    }

    /// <summary>
    /// Rebuilds the whole menu, then restores the selection by primary text. If that text is no
    /// longer present, the selection is cleared.
    /// </summary>
    protected override void OnItemsChanged(EventArgs e)
    {
        //remember current value
        string sText = Text;

        //clear
        m_aCombo.RemoveAllItems();

        //add null choice
        _AddNullChoice();

        // Flags are read only here, so changing Flags later does not restyle the existing menu
        // entries until the items change again.
        bool fHasImage = (Flags & FormSelectorComponentFlags.WithIcon) != 0;
        bool fHasSecondaryText = (Flags & FormSelectorComponentFlags.WithSecondaryText) != 0;
        bool fHasValueText = (Flags & FormSelectorComponentFlags.WithValueText) != 0;

        //add new items
        if (Items != null)
        {
            foreach (IFormSelectorItem aItem in Items)
            {
                NSMenuItem aMenuItem = _CreateMenuItem(aItem, fHasImage, fHasSecondaryText, fHasValueText);
                m_aCombo.Menu.AddItem(aMenuItem);
            }
        }
        //set the previous value
        Text = String.IsNullOrWhiteSpace(sText) ? null : sText;

        base.OnItemsChanged(e);

        _UpdateReadOnlyView();

        Form.Layout(); //layout form, because of appearance/disappearance of icon
    }

    protected override void OnFlagsChanged(EventArgs e)
    {
        base.OnFlagsChanged(e);

        _UpdateReadOnlyView();

        Form.Layout(); //layout form, because of appearance/disappearance of icon
    }

    protected override void OnItemSelected(EventArgs e)
    {
        base.OnItemSelected(e);

        _UpdateReadOnlyView();

        Form.Layout(); //layout form, because of appearance/disappearance of icon
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        m_aCombo.Enabled = EffectiveEnabled;

        //on macOS disabled popups cannot be show even for inspection, so set Bezeled = false unless enabled.
        m_aCombo.Cell.Bezeled = EffectiveEnabled;

        base.OnEnabledChanged(e);

        _UpdateReadOnlyView();

        FormComponentView.SetReadOnlyMode(!EffectiveEnabled);
    }

    public override NSView GetControl()
    {
        return m_aCombo;
    }

    protected override void SetAccessibilty()
    {
        //text items are accessible by "read all in form"

        //call base method anyway to set accessibility relations
        base.SetAccessibilty();
    }

    public override nfloat GetComponentHeight()
    {
        CGSize aCurrentSize = m_aCombo.Frame.Size;

        // SizeToFit only supplies the height; the previous width is put back.
        m_aCombo.SizeToFit();
        m_aCombo.SetFrameSize(new CGSize(aCurrentSize.Width, m_aCombo.Frame.Height));
        m_aReadOnlyView.SizeToFit();

        return base.GetComponentHeight();
    }

    public override NSView GetKeyView()
    {
        return m_aCombo;
    }

    public override void SetNextKeyView(NSView aView)
    {
        m_aCombo.NextKeyView = aView;
    }

    internal void Combo_ItemSelected(object sender, EventArgs e)
    {
        int nSelected = (int)m_aCombo.IndexOfSelectedItem;
        // Undo the null-choice offset. Entry 0 becomes -1, which clears the selection.
        nSelected--;

        SelectedIndex = nSelected;
        // ItemSelected is raised only for user activation and after SelectedIndex is updated,
        // which itself raises SelectedIndexChanged if the index changed.
        OnItemSelected(EventArgs.Empty);

        Form.Layout(); //layout form, because of appearance/disappearance of icon
        Form.FormRevalidateComponents();
    }

    void _RefreshNullChoice()
    {
        // Only entry 0 is retitled, because it is always the null choice.
        if (m_aCombo.Items().Length > 0)
        {
            m_aCombo.Items()[0].Title = NullChoiceText ?? String.Empty;
        }
    }

    void _AddNullChoice()
    {
        FormSelectorItem aItem = new FormSelectorItem(null, NullChoiceText ?? String.Empty, null, null, null, FormSelectorItemFlags.Default);

        NSMenuItem aNSTestItem = _CreateMenuItem(aItem, false, false, false);
        m_aCombo.Menu.AddItem(aNSTestItem);
    }

    NSMenuItem _CreateMenuItem(IFormSelectorItem aItem, bool fHasImage, bool fHasSecondaryText, bool fHasValueText)
    {
        NSImage aItemImage = fHasImage ? _GetImage(aItem.IconName) : null;

        string sPrimaryText = aItem.PrimaryText;
        string sSecondaryText = fHasSecondaryText ? aItem.SecondaryText : null;
        string sValueText = fHasValueText ? aItem.ValueText : null;

        // Stays empty until the component view exists.
        CGSize aCellSize = CGSize.Empty;
        if (FormComponentView != null)
        {
            aCellSize = m_aCombo.SizeThatFits(new CGSize(FormComponentView.GetControlWidth(-1), FormComponentView.Frame.Height));
        }

        NSMenuItem aNSTestItem = new NSMenuItem();

        FormSelectorComponentItemView aView = new FormSelectorComponentItemView(aNSTestItem, aCellSize);
        aView.AutoresizingMask = NSViewResizingMask.WidthSizable;
        aView.SetItem(aItemImage, sPrimaryText, sSecondaryText, sValueText);
        aView.Frame = new CGRect(CGPoint.Empty, aView.IntrinsicContentSize);

        aNSTestItem.Title = aItem.PrimaryText;
        aNSTestItem.View = aView; //!!! view has to be set that that item has on one side 'checked' icon, and on the other side the icon image we set above
        aNSTestItem.Image = Image.Resize(aItemImage, new CGSize(18f, 18f)); //not needed, but added for accessibility
        // Wrapped because RepresentedObject needs an NSObject. The cell reads it back to draw the
        // selected item.
        aNSTestItem.RepresentedObject = new WrapperFormSelectorItem(aItem);

        return aNSTestItem;
    }

    NSImage _GetImage(String sIcon)
    {
        if (string.IsNullOrEmpty(sIcon))
        {
            return null;
        }

        return Image.TintImage(Form.GetImage(sIcon), AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary);
    }

    NSPopUpButton m_aCombo;
    NSTextField m_aReadOnlyView;
    NSButton m_aMandatoryButton;
}

/// <summary>
/// Lets a managed IFormSelectorItem ride on NSMenuItem.RepresentedObject.
/// </summary>
internal class WrapperFormSelectorItem : NSObject
{
    public IFormSelectorItem FormSelectorItem;

    public WrapperFormSelectorItem(IFormSelectorItem aItem)
    {
        FormSelectorItem = aItem;
    }
}
}
