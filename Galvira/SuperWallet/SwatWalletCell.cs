/*
 * Renders one wallet as a rounded, themed row and turns clicks and keystrokes on it into events
 * for its owner. The constructor builds a fixed view tree: a vertical stack holding a
 * name/sync/menu top row, a coloured sync-message panel, a password-and-login row, and a secondary
 * info label. It then calls Update, which reads the WalletInfo and WalletManager to set text,
 * colours, the sync icon, and which parts are visible. Selected is the main switch: only a
 * selected cell shows the login row, the sync message and the info text. Layout calls Update again
 * and resizes the cell to fit its stack.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.Forms.Elements;
using Galvira.Mac;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
    // https://developer.apple.com/library/mac/#documentation/Cocoa/Conceptual/CocoaViewsGuide/LayoutUsingStackViews/LayoutUsingStackViews.html#//apple_ref/doc/uid/TP40010810-CH17-SW1
    internal sealed class SwatWalletCell : SwatRowView
    {
        // Controls
        private NSTextField  m_aNameField = null!;
        private NSTextField  m_aInfoField = null!;
        private NSStackView   m_aVertStackView = null!;
        private NSStackView   m_aTopRowStackView = null!;
        private NSView       m_aLoginView = null!;
        private PasswordField m_aPasswordField = null!;
        private NSView       m_aPasswordBackgroundView = null!;
        private NSStackView   m_aInfoView = null!;
        private NSImageView  m_aInfoImageView = null!;
        private NSTextField  m_aInfoTextField = null!;
        private NSButton     m_aInfoButtonUpload = null!;
        private NSButton     m_aInfoButtonDownload = null!;
        private NSButton     m_aOKButton = null!;
        private NSButton     m_aMenuButton = null!;
        private NSButton     m_aSyncButton = null!;

        // Data
        private WalletInfo    m_aWalletInfo = null!;
        /// <summary>
        /// Used only to check CloudAuthorized when the sync icon is picked; if it is false, the
        /// icon is an empty image.
        /// </summary>
        private WalletManager m_aWalletManager = null!;

        // Constants
        private const float PADDING = 4;
        /// <summary>
        /// Vertical margin. Layout places the stack MARGIN points from the cell's top and adds
        /// MARGIN*2 (32) to the cell height. MARGIN*2 is also the OK button's side length.
        /// </summary>
        private const float MARGIN = 16;
        /// <summary>
        /// Horizontal margin. Layout subtracts 40, which is twice this value, from the cell width
        /// to get the stack width.
        /// </summary>
        private const float HMARGIN = 20;
        private static float TEXTFIELDHEIGHT = 21;
        /// <summary>
        /// Fixed height of the login row. It also becomes the height of the password background,
        /// because that constraint reads the login view's frame height.
        /// </summary>
        private static float LOGINVIEWHEIGHT = 32;
        private static float ICON = 24;
        /// <summary>
        /// Smallest height Layout allows for the stack, so a nearly empty cell still gets 21 + 32 =
        /// 53 points. It is static and public, and is copied from TEXTFIELDHEIGHT only when the
        /// class is initialised.
        /// </summary>
        public static float ROWHEIGHT = TEXTFIELDHEIGHT;

        // Events
        public EventHandler? DownClicked;
        public EventHandler? UpClicked;
        /// <summary>
        /// Raised by the Return key handling in PerformKeyEquivalent or by the OK button.
        /// LoginViaButton tells the handler which of the two triggered it.
        /// </summary>
        public EventHandler? Login;
        public EventHandler? SyncClicked;
        /// <summary>
        /// Raised instead of Login when the OK button is clicked with an empty password on an
        /// available wallet that cannot yet open with biometrics but the machine has a biometric
        /// type.
        /// </summary>
        public EventHandler? ManageTouchID;
        public EventHandler? MenuClicked;
        public EventHandler? Upload;
        public EventHandler? Download;

        // State
        private FormMessageStyleConvertor<NSColor>? m_aTheme;
        private NSStackView? m_aInfoTopRow;
        private NSStackView aInfoViewButtonStack = null!;
        private bool m_fSelected;
        /// <summary>
        /// Set to true by OnLoginClicked and to false by the Return key path, just before Login is
        /// raised.
        /// </summary>
        private bool m_fLoginViaButton;
        /// <summary>
        /// When set, MenuForEvent returns whatever this returns for the cell's wallet, which can be
        /// null, instead of the base menu.
        /// </summary>
        public MenuForEventDelegate? ContextMenuProvider;
        internal delegate NSMenu? MenuForEventDelegate(WalletInfo aInfo);

        /// <summary>
        /// Shortcut to the shared theme singleton, used for every colour lookup in the cell.
        /// </summary>
        private static AppThemeImplBase<NSColor> Theme
        {
            get { return AppThemeImplBase<NSColor>.Singleton; }
        }


        #region Construction

        /// <summary>
        /// Builds the view tree once, in the order listed in the overview. The order of AddView
        /// calls on the vertical stack sets the order of the parts from top to bottom. Update runs
        /// before any handlers are attached, so the first state is applied without raising events.
        /// </summary>
        internal SwatWalletCell(WalletInfo aWalletInfo, WalletManager aWalletManager) : base ()
        {
            m_aWalletInfo = aWalletInfo;
            m_aWalletManager = aWalletManager;

            // Self
            WantsLayer = true;
            // Corner radius and border of the cell itself. Update overwrites the border colour and
            // background with theme colours looked up by name.
            Layer.CornerRadius = PADDING;
            Layer.BorderWidth = 1;
            Layer.BorderColor = NSColorExtentions.ThemeExtraDisabled(Theme.ShinyColorInverseBackground).CGColor;
            Layer.BackgroundColor = Theme.ShinyColorBackgroundEmpty.CGColor;

            m_aVertStackView = new NSStackView();
            m_aVertStackView.Orientation = NSUserInterfaceLayoutOrientation.Vertical;
            // GravityAreas with Leading gravity for every child stacks the parts from the top.
            // Spacing of 16 separates the visible ones, and hidden children do not take part in
            // the layout.
            m_aVertStackView.Distribution = NSStackViewDistribution.GravityAreas;
            m_aVertStackView.Alignment = NSLayoutAttribute.Left;
            m_aVertStackView.EdgeInsets = new NSEdgeInsets(0, 0, 0, 0);
            m_aVertStackView.Spacing = 16;
            AddSubview(m_aVertStackView);

            // Toprow
            m_aTopRowStackView = new NSStackView();
            m_aTopRowStackView.WantsLayer = true;
            m_aTopRowStackView.Orientation = NSUserInterfaceLayoutOrientation.Horizontal;
            m_aTopRowStackView.Distribution = NSStackViewDistribution.Fill;
            // Zero hugging lets the top row stretch across the stack's width. This pushes the
            // trailing sync and menu buttons to the right edge while the name stays on the left.
            m_aTopRowStackView.SetHuggingPriority(0, NSLayoutConstraintOrientation.Horizontal);
            m_aTopRowStackView.Alignment = NSLayoutAttribute.CenterY;
            m_aTopRowStackView.TranslatesAutoresizingMaskIntoConstraints = false!;
            m_aVertStackView.AddView(m_aTopRowStackView, NSStackViewGravity.Leading);

            // Name
            m_aNameField = new NSTextField();
            m_aNameField.Font = SuperWalletTheme.SwatWalletTableHeaderFont;
            m_aNameField.TextColor = NSColorExtentions.ThemeDisabled(Theme.ShinyColorTextPrimary);
            m_aNameField.BackgroundColor = NSColor.Clear;
            m_aNameField.Bordered = false;
            m_aNameField.StringValue = aWalletInfo.WalletName ?? string.Empty;
            m_aNameField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            m_aNameField.Editable = false;
            m_aNameField.Alignment = NSTextAlignment.Left;
            m_aNameField.TranslatesAutoresizingMaskIntoConstraints = false;
            // A low hugging priority (100) lets the name field take up the spare width between the
            // name and the trailing buttons.
            m_aNameField.SetContentHuggingPriorityForOrientation(100, NSLayoutConstraintOrientation.Horizontal);
            m_aTopRowStackView.AddView(m_aNameField, NSStackViewGravity.Leading);

            // Sync
            NSImage image = new NSImage();
            image.Size = new CGSize(ICON, ICON);

            m_aSyncButton = ElementFactory.CreateImageButton(image, "Cloud");
            m_aSyncButton.Bordered = false;
            m_aSyncButton.IgnoresMultiClick = true;
            m_aSyncButton.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aTopRowStackView.AddView(m_aSyncButton, NSStackViewGravity.Trailing);

            // Menu
            m_aMenuButton = ElementFactory.CreateImageButton(SwatImages.LoginInfo, "Menu");
            m_aMenuButton.Bordered = false;
            m_aMenuButton.IgnoresMultiClick = true;
            m_aMenuButton.AccessibilityElement = true;
            m_aMenuButton.TranslatesAutoresizingMaskIntoConstraints = false;
            // The accessibility title joins the wallet name with a localised suffix, so each
            // cell's menu button can be told apart. A null name gives only the leading space and
            // the suffix.
            m_aMenuButton.AccessibilityTitle = m_aWalletInfo.WalletName + " " + Txt.Get("SwatWalletCell_Menu");
            m_aTopRowStackView.AddView(m_aMenuButton, NSStackViewGravity.Trailing);

            // Infoview
            m_aInfoView = new NSStackView();
            m_aInfoView.WantsLayer = true;
            m_aInfoView.Layer.CornerRadius = 4f;
            m_aInfoView.Layer.BackgroundColor = Theme.ShinyMessageWarnBackColor.CGColor;
            m_aInfoView.Orientation = NSUserInterfaceLayoutOrientation.Vertical;
            m_aInfoView.SetHuggingPriority(0, NSLayoutConstraintOrientation.Horizontal);
            m_aInfoView.SetHuggingPriority(0, NSLayoutConstraintOrientation.Vertical);
            m_aInfoView.Alignment = NSLayoutAttribute.Right;
            m_aInfoView.EdgeInsets = new NSEdgeInsets(PADDING * 2, PADDING * 2, PADDING * 2, PADDING * 2);
            m_aInfoView.TranslatesAutoresizingMaskIntoConstraints = false;
            // A compression resistance above the required level of 1000 keeps the panel from being
            // squeezed horizontally by the other parts.
            m_aInfoView.SetContentCompressionResistancePriority(2000, NSLayoutConstraintOrientation.Horizontal);
            m_aVertStackView.AddView(m_aInfoView, NSStackViewGravity.Leading);

            // Infoview toprow
            m_aInfoTopRow = new NSStackView();
            m_aInfoTopRow.Orientation = NSUserInterfaceLayoutOrientation.Horizontal;
            m_aInfoTopRow.Distribution = NSStackViewDistribution.Fill;
            m_aInfoTopRow.SetHuggingPriority(0, NSLayoutConstraintOrientation.Horizontal);
            m_aInfoTopRow.Alignment = NSLayoutAttribute.Top;
            m_aInfoTopRow.EdgeInsets = new NSEdgeInsets(0, PADDING * 2, 0, PADDING * 2);
            m_aInfoTopRow.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aInfoView.AddView(m_aInfoTopRow, NSStackViewGravity.Leading);

            // Infoview image
            m_aInfoImageView = new NSImageView();
            m_aInfoImageView.Image = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Info, Theme.ShinyMessageWarnTextColor);
            m_aInfoImageView.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
            m_aInfoTopRow.AddView(m_aInfoImageView, NSStackViewGravity.Leading);

            // Infoview text
            m_aInfoTextField = ElementFactory.CreateMultiLineLabel(string.Empty);
            m_aInfoTextField.SetContentHuggingPriorityForOrientation(100, NSLayoutConstraintOrientation.Horizontal);
            m_aInfoTopRow.AddView(m_aInfoTextField, NSStackViewGravity.Leading);

            // Infoview spacer
            NSView aSpacer = new NSView();
            aSpacer.AutoresizingMask = NSViewResizingMask.WidthSizable;
            aSpacer.TranslatesAutoresizingMaskIntoConstraints = false;
            aSpacer.SetContentHuggingPriorityForOrientation(100, NSLayoutConstraintOrientation.Horizontal);
            m_aInfoTopRow.AddView(aSpacer, NSStackViewGravity.Leading);

            // Infoview buttons
            aInfoViewButtonStack = new NSStackView();
            aInfoViewButtonStack.WantsLayer = true;

            aInfoViewButtonStack.Orientation = NSUserInterfaceLayoutOrientation.Horizontal;
            aInfoViewButtonStack.EdgeInsets = new NSEdgeInsets(0, 0, 0, PADDING * 2);
            m_aInfoView.AddView(aInfoViewButtonStack, NSStackViewGravity.Leading);

            m_aInfoButtonUpload = ElementFactory.CreateTextButton(Txt.Get("SwatWalletCell_Upload"));
            aInfoViewButtonStack.AddView(m_aInfoButtonUpload, NSStackViewGravity.Trailing);

            m_aInfoButtonDownload = ElementFactory.CreateTextButton(Txt.Get("SwatWalletCell_Download"));
            aInfoViewButtonStack.AddView(m_aInfoButtonDownload, NSStackViewGravity.Trailing);

            // Login view
            m_aLoginView = new NSView();
            m_aLoginView.WantsLayer = true;
            m_aLoginView.Frame = new CGRect(0, 0, 300, LOGINVIEWHEIGHT);
            m_aLoginView.AccessibilityElement = false;
            m_aLoginView.AutoresizesSubviews = true;
            m_aLoginView.Frame = new CGRect(0, 0, 300, LOGINVIEWHEIGHT);
            // Fixes the login row at 32 points tall. The frame is set only so the width has a
            // starting value before the constraints apply.
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aLoginView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1f, LOGINVIEWHEIGHT));
            m_aVertStackView.AddView(m_aLoginView, NSStackViewGravity.Leading);

            // OK button
            m_aOKButton = ElementFactory.CreateImageButton(SwatImages.LoginCheck, "Login");
            m_aOKButton.WantsLayer = true;
            m_aOKButton.Layer.BackgroundColor = Theme.ShinyColorBackgroundPanel.CGColor;
            m_aOKButton.Layer.CornerRadius = 4;
            m_aOKButton.SetButtonType(NSButtonType.MomentaryChange);
            // Constraints placed later in the constructor position the OK button, so this resizing
            // mask plays no part there.
            m_aOKButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
            m_aOKButton.IgnoresMultiClick = true;
            m_aOKButton.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aOKButton.AccessibilityTitle = Txt.Get("SwatWalletCell_OpenMenuItem");
            m_aLoginView.AddSubview(m_aOKButton);

            // Password background view
            m_aPasswordBackgroundView = new NSView();
            m_aPasswordBackgroundView.WantsLayer = true;
            m_aPasswordBackgroundView.Layer.BackgroundColor = Theme.ShinyColorBackgroundPanel.CGColor;
            m_aPasswordBackgroundView.Layer.BorderWidth = 1;
            m_aPasswordBackgroundView.Layer.BorderColor = Theme.ShinyColorDivider.CGColor;
            m_aPasswordBackgroundView.Layer.CornerRadius = 4;
            m_aPasswordBackgroundView.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aLoginView.AddSubview(m_aPasswordBackgroundView);

            // Password entry
            m_aPasswordField = new PasswordField();
            m_aPasswordField.Font = SuperWalletTheme.SwatWalletTablePasswordFont;
            m_aPasswordField.Bordered = false;
            m_aPasswordField.WantsLayer = true;
            m_aPasswordField.StringValue = string.Empty;
            m_aPasswordField.FocusRingType = NSFocusRingType.None;
            // Hidden at the start. Update shows it only for a selected cell, and
            // PerformKeyEquivalent treats its visibility as the sign that the cell is active.
            m_aPasswordField.Hidden = true;
            m_aPasswordField.Cell!.SetPlaceHolderColorText(Txt.Get("SwatWalletCell_PasswordPlaceHolderText"), NSColorExtentions.ThemeDisabled(Theme.ShinyColorTextPrimary));
            m_aPasswordField.AccessibilityElement = true;
            m_aPasswordField.AccessibilityTitle = m_aWalletInfo.WalletName + " " + Txt.Get("SwatWalletCell_PasswordPlaceHolderText");
            m_aPasswordField.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aPasswordField.BackgroundColor = NSColor.Clear;
            m_aPasswordBackgroundView.AddSubview(m_aPasswordField);

            // SizeToFit works out the font's natural height first. The next constraint then fixes
            // the field to that height, and the field is centred vertically in its 32-point
            // background.
            m_aPasswordField.SizeToFit();

            m_aPasswordBackgroundView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1f, m_aPasswordField.Frame.Height));
            // Eight points of inset on each side of the password field inside its rounded
            // background.
            m_aPasswordBackgroundView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordField, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, m_aPasswordBackgroundView, NSLayoutAttribute.Leading, 1f, PADDING * 2));
            m_aPasswordBackgroundView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordField, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, m_aPasswordBackgroundView, NSLayoutAttribute.Trailing, 1f, -(PADDING * 2)));
            m_aPasswordBackgroundView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, m_aPasswordBackgroundView, NSLayoutAttribute.CenterY, 1f, 0f));

            // Login view constraints
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordBackgroundView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1f, m_aLoginView.Frame.Height));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordBackgroundView, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, m_aLoginView, NSLayoutAttribute.Leading, 1f, 0));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordBackgroundView, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, m_aOKButton, NSLayoutAttribute.Leading, 1f, -PADDING * 2));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aOKButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, MARGIN * 2));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aOKButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, MARGIN * 2));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aOKButton, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, m_aLoginView, NSLayoutAttribute.Trailing, 1f, 0));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aOKButton, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, m_aLoginView, NSLayoutAttribute.CenterY, 1, 0f));
            m_aLoginView.AddConstraint(NSLayoutConstraint.Create(m_aPasswordBackgroundView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, m_aLoginView, NSLayoutAttribute.CenterY, 1f, 0f));
            
            // Info view
            m_aInfoField = ElementFactory.CreateMultiLineLabel(string.Empty);
            m_aInfoField.Alignment = NSTextAlignment.Left;
            m_aInfoField.TranslatesAutoresizingMaskIntoConstraints = false;
            m_aInfoField.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
            m_aInfoField.TextColor = Theme.ShinyColorTextSecondary;
            m_aVertStackView.AddView(m_aInfoField, NSStackViewGravity.Leading);

            // Update
            Update();

            // Root events
            m_aOKButton.Activated += new EventHandler(OnLoginClicked);
            m_aSyncButton.Activated += new EventHandler(OnSyncClicked);
            m_aMenuButton.Activated += new EventHandler(OnMenuClicked);
            m_aPasswordField.Changed += new EventHandler(PasswordField_Changed);
            m_aInfoButtonUpload.Activated += new EventHandler(ButtonUpload_Clicked);
            m_aInfoButtonDownload.Activated += new EventHandler(ButtonDownload_Clicked);
        }

        /// <summary>
        /// Runs the base dispose first, then detaches each handler and takes each view off its
        /// superview. The handlers are removed with new delegates for the same instance methods,
        /// which compare equal for removal. Every field is nulled after its block, so a second call
        /// skips the blocks that have already run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (m_aOKButton != null)
            {
                m_aOKButton.Activated -= new EventHandler(OnLoginClicked);
                m_aOKButton.RemoveFromSuperview();
                m_aOKButton = null!;
            }

            if (m_aSyncButton != null)
            {
                m_aSyncButton.Activated -= new EventHandler(OnSyncClicked);
                m_aSyncButton.RemoveFromSuperview();
                m_aSyncButton = null!;
            }
            if (m_aMenuButton != null)
            {
                m_aMenuButton.Activated -= new EventHandler(OnMenuClicked);
                m_aMenuButton.RemoveFromSuperview();
                m_aMenuButton = null!;
            }
            if (m_aPasswordField != null)
            {
                m_aPasswordField.Changed -= new EventHandler(PasswordField_Changed);
                m_aPasswordField.RemoveFromSuperview();
                m_aPasswordField = null!;
            }
            if (m_aInfoButtonUpload != null)
            {
                m_aInfoButtonUpload.Activated -= new EventHandler(ButtonUpload_Clicked);
                m_aInfoButtonUpload.RemoveFromSuperview();
                m_aInfoButtonUpload = null!;
            }
            if (m_aInfoButtonDownload != null)
            {
                m_aInfoButtonDownload.Activated -= new EventHandler(ButtonDownload_Clicked);
                m_aInfoButtonDownload.RemoveFromSuperview();
                m_aInfoButtonDownload = null!;
            }

            // Kill old layers
            if (m_aPasswordBackgroundView != null)
            {
                m_aPasswordBackgroundView.RemoveFromSuperview();
                m_aPasswordBackgroundView.RemoveConstraints(m_aPasswordBackgroundView.Constraints);
                m_aPasswordBackgroundView = null!;
            }

            // Kill old layers
            if (m_aLoginView != null)
            {
                m_aLoginView.RemoveConstraints(m_aLoginView.Constraints);
                m_aLoginView.RemoveFromSuperview();
                m_aLoginView = null!;
            }

            // Kill objects
            if (m_aInfoTopRow != null)
            {
                m_aInfoTopRow.RemoveFromSuperview();
                m_aInfoTopRow = null;
            }

            if (m_aNameField != null)
            {
                m_aNameField.RemoveFromSuperview();
                m_aNameField = null!;
            }

            if (m_aInfoField != null)
            {
                m_aInfoField.RemoveFromSuperview();
                m_aInfoField = null!;
            }

            if (m_aVertStackView != null)
            {
                m_aVertStackView.RemoveFromSuperview();
                m_aVertStackView = null!;
            }

            if (m_aTopRowStackView != null)
            {
                m_aTopRowStackView.RemoveFromSuperview();
                m_aTopRowStackView = null!;
            }

            if (m_aInfoView != null)
            {
                m_aInfoView.RemoveFromSuperview();
                m_aInfoView = null!;
            }

            if (m_aInfoImageView != null)
            {
                m_aInfoImageView.RemoveFromSuperview();
                m_aInfoImageView = null!;
            }

            if (m_aInfoTextField != null)
            {
                m_aInfoTextField.RemoveFromSuperview();
                m_aInfoTextField = null!;
            }

            // Releasing the wallet references and the menu provider means later calls to Update
            // return early at the m_aVertStackView check, since that field is null by now.
            m_aWalletInfo = null!;
            m_aWalletManager = null!;
            ContextMenuProvider = null;
        }

        /// <summary>
        /// Refreshes the state, then gives the stack the full width minus 40 points at (20, 16) and
        /// resizes the cell. For a cell 400 points wide whose stack fits in 100 points, the stack
        /// gets 360 x 100 and the cell becomes 132 tall. If the stack fits in less than 21 points,
        /// 21 is used instead, which gives a cell height of 53.
        /// </summary>
        public override void Layout()
        {
            // Because Update sets NeedsLayout, a change in wallet state is picked up on the next
            // layout pass. Calling it here also keeps visibility current before the fitting size
            // is measured.
            Update();
            
            // Resize to fit
            if (m_aVertStackView != null)
            {
                m_aVertStackView.Frame = new CGRect(new CGPoint(HMARGIN, MARGIN), new CGSize(Bounds.Width - 40f, Math.Max(m_aVertStackView.FittingSize.Height, ROWHEIGHT)));
                m_aVertStackView.NeedsLayout = true;
                SetFrameSize(new CGSize(Bounds.Width, Math.Max(m_aVertStackView.FittingSize.Height, ROWHEIGHT) + MARGIN * 2));
            }

            base.Layout();
        }

        /// <summary>
        /// Handles key-down events only while the password field is visible, which is only in a
        /// selected cell. Otherwise it returns false or passes the event to the base class.
        /// Returning true marks the key as consumed.
        /// </summary>
        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
            bool fPasswordView = !m_aPasswordField.Hidden;
            if (theEvent.Type == NSEventType.KeyDown)
            {
                if (fPasswordView == false)
                    return false;

                switch (theEvent.KeyCode)
                {
                    // Both key codes fall through to the same branch. It clears the button flag
                    // and raises Login, so the handler can tell a keyboard login from a click.
                    case 36:
                    case 76:
                        m_fLoginViaButton = false;
                        Login?.Invoke(this, EventArgs.Empty);
                        return true;  // Suppress system alert sound for Return

                    case 0x7d: // DownArrow
                        DownClicked?.Invoke(this, EventArgs.Empty);
                        return true;  // Suppress system alert sound for DownArrow
                    case 0x7e: // UpArrow
                        UpClicked?.Invoke(this, EventArgs.Empty);
                        return true;  // Suppress system alert sound for UpArrow
                }
            }

            return base.PerformKeyEquivalent(theEvent);
        }

        /// <summary>
        /// Right-clicking shows the provider's menu for this wallet, or the base menu when no
        /// provider is set.
        /// </summary>
        public override NSMenu? MenuForEvent(NSEvent theEvent)
        {
            return (ContextMenuProvider != null) ? ContextMenuProvider(m_aWalletInfo) : base.MenuForEvent(theEvent);
        }

        #endregion Construction


        #region Public Methods

        //
        // Properties
        //
        public bool LoginViaButton { get { return m_fLoginViaButton; } }
        /// <summary>
        /// Returns the wallet reference given to the constructor. After Dispose it returns null.
        /// </summary>
        public WalletInfo WalletInfo { get { return m_aWalletInfo; } }
        public NSButton MenuButton { get { return m_aMenuButton; } }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        internal string Password { get { return m_aPasswordField.StringValue; } }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Galvira.SuperWallet.SwatWalletCell"/> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get { return m_fSelected; }
            set 
            {
                if (m_fSelected != value)
                {
                    m_fSelected = value;
                    Update();
                    Layout();
                }
            }
        }

        /// <summary>
        /// Sets the first responder.
        /// </summary>
        public void SetFirstResponder()
        {
            if (m_aPasswordField.AcceptsFirstResponder())
                m_aPasswordField.BecomeFirstResponder();
        }

        /// <summary>
        /// Resets the OK button icon along with the text. For example, clearing a typed password
        /// can switch the icon back to a biometric one.
        /// </summary>
        public void ClearPassword()
        {
            m_aPasswordField.StringValue = string.Empty;
            _UpdateLoginButton();
        }

        /// <summary>
        /// Lays the cell out only when its content height no longer matches. The frame holds the
        /// stack height plus 32 points of margin, so a 53-point cell with a 21-point stack matches
        /// and is skipped.
        /// </summary>
        public void SizeToFit()
        {
            var iHeight = Math.Max(m_aVertStackView.FittingSize.Height, ROWHEIGHT);

            if (iHeight != Frame.Height - 32)
                Layout();
        }

        /// <summary>
        /// Updates the cell appearance from the current wallet state.
        /// </summary>
        public void Update()
        {
            if (m_aVertStackView == null)
                return;

            var isAvailable = m_aWalletInfo.IsAvailable;
            var syncState = m_aWalletInfo.SyncState;
            var isWallet = m_aWalletInfo.IsWallet;

            m_aNameField.StringValue = m_aWalletInfo.WalletName ?? string.Empty;
            m_aNameField.TextColor = Theme.ShinyColorTextPrimary;
            // A bold name marks the selected cell. The name colour is reset here to primary, which
            // replaces the disabled colour set in the constructor.
            m_aNameField.Font = (m_fSelected) ? SuperWalletTheme.SwatWalletTableHeaderBoldFont : SuperWalletTheme.SwatWalletTableHeaderFont;

            m_aInfoField.StringValue = String.Join(Environment.NewLine, m_aWalletInfo.InfoTexts);

            // Named theme colours are tried first, with fallbacks. An unavailable wallet gets a
            // clear background, so it looks different from an available one.
            NSColor backgroundColor = AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorMacSwatCellBackground", Theme.ShinyColorBackgroundCard);
            Layer.BackgroundColor = isAvailable ? backgroundColor.CGColor : NSColor.Clear.CGColor;

            NSColor borderColor = AppThemeImplBase<NSColor>.Singleton.GetColorByName("ShinyColorMacSwatCellBorder", NSColorExtentions.ThemeExtraDisabled(Theme.ShinyColorInverseBackground));
            Layer.BorderColor = borderColor.CGColor;
            Layer.BorderWidth = 1;

            // Sync icon
            m_aSyncButton.Image = _GetStateImage(syncState, m_aWalletManager);
            _SetSyncAccessibilty(syncState, m_aWalletInfo.WalletName);

            if (m_fSelected)
            {
                // A selected cell shows the login row only for an available wallet. The password
                // field and OK button are shown either way, but they stay unseen while their
                // parent row is hidden.
                m_aLoginView.Hidden = !(isWallet && isAvailable);
                m_aPasswordField.Hidden = false;
                m_aOKButton.Hidden = false;
                _UpdateLoginButton();

                m_aInfoField.Hidden = String.IsNullOrEmpty(m_aInfoField.StringValue);

                // Moves focus to the password field only when the login row is actually visible.
                if (!m_aLoginView.Hidden && m_aPasswordField.AcceptsFirstResponder())
                    m_aPasswordField.BecomeFirstResponder();
            }
            else
            {
                m_aLoginView.Hidden = true;
                m_aPasswordField.Hidden = true;
                m_aOKButton.Hidden = true;
                m_aInfoField.Hidden = true;
            }

            // Runs after m_fSelected has been applied, because the message panel's visibility
            // depends on it.
            _UpdateMessageInfo();

            // Layout if size change.
            NeedsLayout = true;
        }

        /// <summary>
        /// Picks the OK button icon. With an empty password, a biometric type present and an
        /// available wallet, it shows the biometric icon, green when CanOpenTouchID is true. For
        /// any other combination, including as soon as a character is typed, it shows the check
        /// mark. The accessibility label switches along with the icon.
        /// </summary>
        void _UpdateLoginButton()
        {
            bool hasTouchID = TouchKey.BiometricType != BiometricType.None;

            if (String.IsNullOrEmpty(m_aPasswordField.StringValue) && hasTouchID && m_aWalletInfo.IsAvailable)
            {
                m_aOKButton.Image = m_aWalletInfo.CanOpenTouchID() ? SwatImages.TouchIDGreen : SwatImages.TouchID;
                m_aOKButton.ImagePosition = NSCellImagePosition.ImageOnly;
                m_aOKButton.AccessibilityTitle = Txt.Get("SwatWalletCell_TouchIDAccessibilityLabel");
            }
            else
            {
                m_aOKButton.Image = SwatImages.LoginCheck;
                m_aOKButton.ImagePosition = NSCellImagePosition.ImageOnly;
                m_aOKButton.AccessibilityTitle = Txt.Get("SwatWalletCell_LoginAccessibilityLabel");
            }
        }

        /// <summary>
        /// Builds a new colour converter on the first call, and then only when SyncMessageStyle
        /// differs from the cached one. The text, the two buttons and the panel's visibility are
        /// refreshed on every call.
        /// </summary>
        void _UpdateMessageInfo()
        {
            if (m_aTheme == null || m_aTheme.MessageStyle != m_aWalletInfo.SyncMessageStyle)
            {
                m_aTheme = new FormMessageStyleConvertor<NSColor>(m_aWalletInfo.SyncMessageStyle, Theme);

                m_aInfoView.Layer.BackgroundColor = m_aTheme.BackgroundColor.CGColor;
                m_aInfoTextField.TextColor = m_aTheme.TextColor;
                m_aInfoImageView.Image = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Info, m_aTheme.TextColor);
            }

            m_aInfoTextField.StringValue = m_aWalletInfo.SyncMessageText ?? string.Empty;
            // Each button is hidden unless its own flag is set in SyncMessageButtons. With both
            // Upload and Download set, both are visible.
            m_aInfoButtonUpload.Hidden = ((m_aWalletInfo.SyncMessageButtons & WalletSyncButtons.Upload ) != WalletSyncButtons.Upload);
            m_aInfoButtonDownload.Hidden = ((m_aWalletInfo.SyncMessageButtons & WalletSyncButtons.Download) != WalletSyncButtons.Download);

            // Show / Hide synchronize message line
            m_aInfoView.Hidden = (!m_fSelected || String.IsNullOrEmpty(m_aInfoTextField.StringValue));
        }

        /// <summary>
        /// Resets the sync button's title first, so states not listed below end up with an empty
        /// title instead of a stale one. LocalOnly and CloudNewer get the upload wording, while
        /// LocalNewer and CloudOnly get the download wording.
        /// </summary>
        void _SetSyncAccessibilty(WalletSyncState nSyncState, string sWalletName)
        {
            m_aSyncButton.AccessibilityTitle = string.Empty;

            switch (nSyncState)
            {
                case WalletSyncState.LocalOnly:
                case WalletSyncState.CloudNewer:
                    {
                        m_aSyncButton.AccessibilityTitle = Txt.Format("SwatWalletCell_AccessibilityTitleUploadMenuItem", sWalletName);
                        break;
                    }

                case WalletSyncState.LocalNewer:
                case WalletSyncState.CloudOnly:
                    {
                        m_aSyncButton.AccessibilityTitle = Txt.Format("SwatWalletCell_AccessibilityTitleDownloadMenuItem", sWalletName);
                        break;
                    }
            }
        }

        /// <summary>
        /// True for the four states that call for a transfer. SyncedWithCloud, Unknown and any
        /// other state return false, and OnSyncClicked then ignores the click.
        /// </summary>
        bool _IsSyncable(WalletInfo aWalletInfo)
        {
            switch (aWalletInfo.SyncState)
            {
                case WalletSyncState.LocalOnly:
                case WalletSyncState.LocalNewer:
                case WalletSyncState.CloudNewer:
                case WalletSyncState.CloudOnly:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps SyncState to cloud state image
        /// </summary>
        /// <param name="nSync">Walletsyncstate.</param>
        /// <param name="aWalletManager">Wallet manager.</param>
        NSImage _GetStateImage(WalletSyncState nSync, WalletManager aWalletManager)
        {
            NSImage image = new NSImage();

            if (aWalletManager.CloudAuthorized)
            {
                switch (nSync)
                {
                    case WalletSyncState.SyncedWithCloud:
                        {
                            image = SwatImages.CloudOkStateImage;
                            break;
                        }
                    case WalletSyncState.LocalOnly:
                        {
                            image = SwatImages.CloudAddStateImage;
                            break;
                        }
                    case WalletSyncState.CloudNewer:
                    case WalletSyncState.CloudOnly:
                        {
                            image = SwatImages.CloudDownloadStateImage;
                            break;
                        }
                    case WalletSyncState.LocalNewer:
                        {
                            image = SwatImages.CloudUploadStateImage;
                            break;
                        }
                    case WalletSyncState.Unknown:
                        {
                            image = SwatImages.CloudUnknown;
                            break;
                        }
                }
            }

            return image;
        }

        #endregion Public Methods

        #region Events

        private void OnMenuClicked(object? sender, EventArgs e)
        {
            MenuClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clicks on a wallet that has nothing to sync are dropped without raising SyncClicked.
        /// </summary>
        private void OnSyncClicked(object? sender, EventArgs e)
        {
            if (!_IsSyncable(m_aWalletInfo))
                return;

            SyncClicked?.Invoke(this, EventArgs.Empty);
        }

        void OnManageTouchID()
        {
            ManageTouchID?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on every edit, so the OK button can switch between the biometric icon and the check
        /// mark as the field fills or empties.
        /// </summary>
        void PasswordField_Changed(object? sender, EventArgs e)
        {
            _UpdateLoginButton();
        }

        /// <summary>
        /// Login button was pressed - login to selected wallet
        /// </summary>
        private void OnLoginClicked(object? sender, EventArgs e)
        {
            m_aPasswordField.BecomeFirstResponder();

            bool hasTouchID = TouchKey.BiometricType != BiometricType.None;
            if (String.IsNullOrEmpty(m_aPasswordField.StringValue) && !m_aWalletInfo.CanOpenTouchID() && hasTouchID && m_aWalletInfo.IsAvailable)
            {
                OnManageTouchID();
                return;
            }

            m_fLoginViaButton = true;
            Login?.Invoke(this, EventArgs.Empty);
        }

        void ButtonDownload_Clicked(object? sender, EventArgs e)
        {
            Download?.Invoke(this, EventArgs.Empty);
        }

        void ButtonUpload_Clicked(object? sender, EventArgs e)
        {
            Upload?.Invoke(this, EventArgs.Empty);
        }

        #endregion Events
    }
}
