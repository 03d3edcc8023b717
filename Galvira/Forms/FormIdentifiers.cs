using System;

namespace Galvira.Forms
{
    /// <summary>
    /// Flags for a selector item instance
    /// </summary>
    [Flags]
    public enum FormSelectorItemFlags
    {
        /// <summary>
        /// Each flag is its own power of two so that flags combine with |.
        /// </summary>
        None = 0, // all flags OFF
        Selectable = 1,
        Removable = 2,
        Bold = 4,
        IsDefault = 8,
        IsOriginalLanguage = 16,

        /// <summary>
        /// Default is 3, Selectable and Removable together; + gives the same result as | only
        /// because the two bits do not overlap.
        /// </summary>
        Default = Selectable + Removable,
    }

    /// <summary>
    /// Flags for a selector component instance
    /// </summary>
    [Flags]
    public enum FormSelectorComponentFlags
    {
        None = 0, // all flags OFF
        WithIcon = 1,
        WithSecondaryText = 2,
        WithValueText = 4,
        WithDeletion = 8,
        WithCreation = 16,
        WithSorting = 32,
        WithMultiSelection = 64,

        // Layout styles

        TextBlockOptions = 256,

        /// <summary>
        /// New values must stay distinct powers of two that no other flag in this enum uses.
        /// </summary>
        WithDeletionButton = 512,
        WithCreationButton = 1024,
        AllowDeselect = 2048,
    }

    /// <summary>
    /// Hints for how to present the form layout
    /// (Used for tablet and desktop clients)
    /// </summary>
    public enum FormWidthHint
    {
        Normal,     // Same as phone layout
        TableView,  // Table list width
    }

    /// <summary>
    /// Instructs how to display the panel
    /// </summary>
    public enum FormWindowType
    {
        Window,
        Modal,
        Dock,
    }

    /// <summary>
    /// Directs how the form should operate
    /// </summary>
    public enum FormMode
    {
        // For editing
        OkCancel,
        Done,
        Show,
        EditDone,
        EditOkCancel,
        New,

        // For settings
        Settings,

        // For wizards and continuous panel flow
        WizardPage,
        Immediate,
        Easy,               // a form in a window of its own beside the host window (the start window's ShowForm)
    }
    public enum FormComponentValidation
    {
        Valid,              // component is valid
        MissingMandatory,   // mandatory component is empty
        InvalidContent,     // component value is not valid
    }

    public enum FormResult
    {
        Cancel = 0,
        OK = 1,
    }

    /// <summary>
    /// Button kind for buttons or toolbar items
    /// </summary>
    public enum FormButtonKind
    {
        Null,
        ImageButton,
        TextButton,
        AccentedTextButton,
    }

    /// <summary>
    /// Determines how the component will set enable status
    /// </summary>
    public enum FormComponentEnable
    {
        WhenEditing,  // only when the form is in the editing state
        WhenShowing,  // only when the form is in the show state
        Always,       // always, regardless of what state the form is in
    }

    /// <summary>
    /// Specialised layout of components
    /// </summary>
    public enum FormComponentLayoutStyle
    {
        Default,
        MappingTable,
    }

    /// <summary>
    /// Describes how static content is to be shown
    /// </summary>
    public enum FormStaticStyle
    {
        Plain,
        Banner,
    }

    /// <summary>
    /// Indicate the size of text used in the form
    /// </summary>
    public enum FormTextSize
    {
        Normal,
        Small,
        Large,
        Label,
        Heading,
    }

    /// <summary>
    /// Indicate the weight of text used in the form
    /// </summary>
    public enum FormTextWeight
    {
        Normal,
        Bold,
    }

    /// <summary>
    /// Text alignment of components
    /// </summary>
    public enum FormTextAlignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Segment composition for the date picker
    /// </summary>
    public enum FormDateElement
    {
        DayMonthYear,
        MonthYear,
    }

    /// <summary>
    /// Describes the way data is captured for an edit component
    /// </summary>
    public enum FormTextInputMode
    {
        Text,
        TextUpperCase,
        TextTitleCase,
        TextSentenceCase,
        Digits,
        URL,
        EMail,
        Phone,
    }

    /// <summary>
    /// Flag to indicate checked state of a check box
    /// </summary>
    public enum CommandCheckedState
    {
        None,
        Unchecked,
        Checked,
        Indeterminate,
    }

    /// <summary>
    /// The layout follows Windows Forms Keys: the low 16 bits hold the key code and the high 16
    /// bits the modifier flags. For example, Control | S = 0x00020053, and masking with KeyCode
    /// gives back S (0x53).
    /// </summary>
    public enum CommandShortcutKey
    {
        // from System.Windows.Forms https://referencesource.microsoft.com/#System.Windows.Forms/winforms/Managed/System/WinForms/Keys.cs

        /// <summary>
        ///    Represents the bit mask to extract key code from a key value.
        /// </summary>
        KeyCode = 0x0000ffff,

        /// <summary>
        ///    Represents the SHIFT modifier key.
        /// </summary>
        Shift = 0x00010000,

        /// <summary>
        ///    Represents the CTRL modifier key.
        /// </summary>
        Control = 0x00020000,

        /// <summary>
        ///    Represents the ALT modifier key.
        /// </summary>
        Alt = 0x00040000,

        /// <summary>
        /// Represents the bit mask to extract modifier key from a key value.
        /// </summary>
        Modifiers = unchecked((int)0xffff0000),


        None = 0, // no shortcut
        /// <summary>
        /// Digits and letters use their ASCII codes, with letters in upper case: D0 = 0x30, A =
        /// 0x41.
        /// </summary>
        Tab = 0x00000009,
        Delete = 0x0000002E,
        OemPlus = 0x000000BB,
        OemMinus = 0x000000BD,
        OemComma = 0x000000BC,
        D0 = 0x00000030,      //    0 through 9
        D1 = 0x00000031,      //    0 through 9
        D2 = 0x00000032,      //    0 through 9
        D3 = 0x00000033,      //    0 through 9
        D4 = 0x00000034,      //    0 through 9
        D5 = 0x00000035,      //    0 through 9
        D6 = 0x00000036,      //    0 through 9
        D7 = 0x00000037,      //    0 through 9
        D8 = 0x00000038,      //    0 through 9
        D9 = 0x00000039,      //    0 through 9
        A = 0x00000041,       //    A through Z
        B = 0x00000042,       //    A through Z
        C = 0x00000043,       //    A through Z
        D = 0x00000044,       //    A through Z
        E = 0x00000045,       //    A through Z
        F = 0x00000046,       //    A through Z
        G = 0x00000047,       //    A through Z
        H = 0x00000048,       //    A through Z
        I = 0x00000049,       //    A through Z
        J = 0x0000004A,       //    A through Z
        K = 0x0000004B,       //    A through Z
        L = 0x0000004C,       //    A through Z
        M = 0x0000004D,       //    A through Z
        N = 0x0000004E,       //    A through Z
        O = 0x0000004F,       //    A through Z
        P = 0x00000050,       //    A through Z
        Q = 0x00000051,       //    A through Z
        R = 0x00000052,       //    A through Z
        S = 0x00000053,       //    A through Z
        T = 0x00000054,       //    A through Z
        U = 0x00000055,       //    A through Z
        V = 0x00000056,       //    A through Z
        W = 0x00000057,       //    A through Z
        X = 0x00000058,       //    A through Z
        Y = 0x00000059,       //    A through Z
        Z = 0x0000005A,       //    A through Z
        /// <summary>
        /// F1 to F12 run in sequence from 0x70 to 0x7B.
        /// </summary>
        F1 = 0x00000070,      //  F1 through F12
        F2 = 0x00000071,      //  F1 through F12
        F3 = 0x00000072,      //  F1 through F12
        F4 = 0x00000073,      //  F1 through F12
        F5 = 0x00000074,      //  F1 through F12
        F6 = 0x00000075,      //  F1 through F12
        F7 = 0x00000076,      //  F1 through F12
        F8 = 0x00000077,      //  F1 through F12
        F9 = 0x00000078,      //  F1 through F12
        F10 = 0x00000079,     //  F1 through F12
        F11 = 0x0000007A,     //  F1 through F12
        F12 = 0x0000007B      //  F1 through F12
    }
}
