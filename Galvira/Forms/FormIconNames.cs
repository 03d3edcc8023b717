/*
 * Declares the option enums for form message styles, field accessories and wizard buttons, and a
 * static class holding the icon image file settings and icon name strings. The two GetIconName
 * overloads turn a wizard button or an accessory into one of those name strings, or null when no
 * icon applies. The mapping is a fixed switch with no shared state, so it can be called at any
 * time.
 */
namespace Galvira.Forms;

public enum FormMessageStyle
{
    None,
    Branding,
    Success,
    Info,
    Warn,
    Error,
    Tool
}

public enum FormAccessory
{
    /// <summary>
    /// None is the first member and so has value zero, which makes it the value of
    /// default(FormAccessory) and gives no accessory icon.
    /// </summary>
    None,
    DropDown,
    Info,
    Action,
    Copy,
    Random,
    Calendar,
    Menu,
    Edit,
    Folder
}

public enum FormWizardButton
{
    /// <summary>
    /// Null is the first member with value zero, so an unset FormWizardButton maps to no icon.
    /// </summary>
    Null,
    Cancel,
    Back,
    Next,
    Finish
}

static public class FormIconNames
{
    public const string FILENAME = @"FormImages.bin";
    public const bool MONOCHROME = true;
    /// <summary>
    /// Icons are 24 by 24, set by these two constants.
    /// </summary>
    public const int ICONWIDTH = 24;
    public const int ICONHEIGHT = 24;

    public const string STATUS_SUCCESS = @"status_success";
    public const string STATUS_INFO = @"status_info";
    public const string STATUS_WARN = @"status_warn";
    public const string STATUS_FAIL = @"status_fail";

    public const string ALERT_INVALID = @"AlertInvalid";
    public const string ALERT_MANDATORY = @"AlertMandatory";
    public const string WIZARD_BACK = @"WizardBack";
    public const string WIZARD_CANCEL = @"WizardCancel";
    public const string WIZARD_FINISH = @"WizardFinish";
    public const string WIZARD_NEXT = @"WizardNext";
    public const string ACCESSORY_ACTION = @"AccessoryAction";
    public const string ACCESSORY_CALENDAR = @"AccessoryCalendar";
    public const string ACCESSORY_COPY = @"AccessoryCopy";
    public const string ACCESSORY_DROPDOWN = @"AccessoryDropDown";
    public const string ACCESSORY_INFO = @"AccessoryInfo";
    public const string ACCESSORY_MENU = @"AccessoryMenu";
    public const string ACCESSORY_RANDOM = @"AccessoryRandom";
    public const string ACTION_BULLET = @"ActionBullet";
    public const string ACTION_FAIL = @"ActionFail";
    public const string ACTION_INFO = @"ActionInfo";
    public const string ACTION_SUCCESS = @"ActionSuccess";
    public const string ACTION_WARN = @"ActionWarn";
    public const string CHEVRON_DOWN = @"ChevronDown";
    public const string CHEVRON_LEFT = @"ChevronLeft";
    public const string CHEVRON_RIGHT = @"ChevronRight";
    public const string CHEVRON_UP = @"ChevronUp";
    public const string FORM_ADD = @"FormAdd";
    public const string FORM_BACK = @"FormBack";
    public const string FORM_CAMERA = @"FormCamera";
    public const string FORM_CANCEL = @"FormCancel";
    public const string FORM_CLOUD = @"FormCloud";
    public const string FORM_COPY = @"FormCopy";
    public const string FORM_DELETE = @"FormDelete";
    public const string FORM_DUPLICATE = @"FormDuplicate";
    public const string FORM_EDIT = @"FormEdit";
    public const string FORM_HELP = @"FormHelp";
    public const string FORM_NEXT = @"FormNext";
    /// <summary>
    /// FORM_MENU is an alias, so it always equals ACCESSORY_MENU and follows any change to it.
    /// </summary>
    public const string FORM_MENU = ACCESSORY_MENU;
    public const string FORM_OK = @"FormOK";
    public const string FORM_PASTE = @"FormPaste";
    public const string FORM_PRINT = @"FormPrint";

    /// <summary>
    /// Each real button maps to its own wizard icon name; Null and any cast integer outside the
    /// enum return null.
    /// </summary>
    static public string? GetIconName(FormWizardButton nWizardButton)
    {
        switch (nWizardButton)
        {
            case FormWizardButton.Cancel: return WIZARD_CANCEL;
            case FormWizardButton.Back: return WIZARD_BACK;
            case FormWizardButton.Finish: return WIZARD_FINISH;
            case FormWizardButton.Next: return WIZARD_NEXT;
            case FormWizardButton.Null: return null;
            default: return null;
        }
    }

    /// <summary>
    /// None returns null, while Calendar, Folder and any undefined value fall to the default and
    /// get the drop-down icon name.
    /// </summary>
    static public string? GetIconName(FormAccessory nAccessory)
    {
        switch (nAccessory)
        {
            case FormAccessory.Action: return ACCESSORY_ACTION;
            case FormAccessory.Copy: return ACCESSORY_COPY;
            case FormAccessory.DropDown: return ACCESSORY_DROPDOWN;
            case FormAccessory.Info: return ACCESSORY_INFO;
            case FormAccessory.Menu: return ACCESSORY_MENU;
            case FormAccessory.Random: return ACCESSORY_RANDOM;
            // Edit has no accessory-specific name and reuses the general FORM_EDIT name.
            case FormAccessory.Edit: return FORM_EDIT;
            case FormAccessory.None: return null;
            default: return ACCESSORY_DROPDOWN;
        }
    }
}
