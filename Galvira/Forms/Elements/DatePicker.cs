/*
 * Wraps a native text-style NSDatePicker in a rounded, bordered, layer-backed view that adds a
 * clear button, a calendar button that opens a popover, and a full-size "not selected" button.
 * DateTime.MinValue is used as the "no date" value: it is stored in the inner picker as
 * NSDate.DistantPast, and _RefreshState hides the picker and shows the not-selected button
 * whenever the value reads back as MinValue. The value, Mandatory, text and Enabled setters and
 * the clear and not-selected handlers all call _RefreshState, which sets visibility, enabled flags
 * and colours from those inputs. Layout then places the subviews for either the mandatory or the
 * optional arrangement. User actions raise DateChanged, but assigning DateValue from code does
 * not.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms.Elements
{
    public class DatePicker : NSView
    {
        /// <summary>
        /// Holds the actual value; every read of the date goes through its DateValue via
        /// NSDateToDateTime, so no separate date field is kept.
        /// </summary>
        private readonly NSDatePicker m_aDatePicker;
        private NSButton m_aClearButton;
        private bool m_fMandatory;
        /// <summary>
        /// Covers the whole view and is shown in place of the picker while no date is set; clicking
        /// it fills in today's date.
        /// </summary>
        private readonly NSButton m_aNotSelectedButton;
        private NSButton m_aPopUpHelperButton;
        /// <summary>
        /// The controller and the popover below are created together on the first calendar click
        /// and reused afterwards.
        /// </summary>
        private SelectDatePopoverController m_aSelectDatePopoverController;
        private NSPopover m_aPopOver;
        /// <summary>
        /// Used only by DateString: short date style with no time part.
        /// </summary>
        private NSDateFormatter m_aDateFormatter;

        private bool m_fEnabled = true;
        private string m_sMandatoryText = string.Empty;
        private string m_sOptionalText = string.Empty;
        private NSColor m_aColorDisabled = Galvira.Forms.FormTheme.ComponentColorDisabled;
        private NSColor m_aColorEnabled = Galvira.Forms.FormTheme.ComponentColorEnabled;

        /// <summary>
        /// Raised for typed edits, popover picks, clearing and the not-selected click, but not when
        /// DateValue is assigned from code.
        /// </summary>
        public event EventHandler DateChanged;

        // ctor
        public DatePicker()
        {
            // background color
            WantsLayer = true;
            // Layer is available here because WantsLayer is set just above; its border colour and
            // background are filled in later by _RefreshState.
            Layer.CornerRadius = 4;
            Layer.BorderWidth = 1;

            //
            // creates the NSDatePicker
            //

            m_aDatePicker = new NSDatePicker();
            m_aDatePicker.Bordered = false;
            m_aDatePicker.DatePickerMode = NSDatePickerMode.Single;
            m_aDatePicker.DatePickerStyle = NSDatePickerStyle.TextField;
            m_aDatePicker.DatePickerElements = NSDatePickerElementFlags.YearMonthDateDay;
            m_aDatePicker.TimeZone = NSTimeZone.LocalTimeZone;
            m_aDatePicker.Tag = -1;
            DateTime dtToday = DateTime.Today;
            // Written straight to the inner picker rather than through DateValue, so a new control
            // starts by showing today's date instead of the not-selected state.
            m_aDatePicker.DateValue = DateTimeToNSDate(dtToday);
            m_aDatePicker.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            AddSubview(m_aDatePicker);

            // ClearButton
            var aImage = Galvira.Mac.Image.Resize(
                FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "FormCancel"),
                new CGSize(18, 18));
            m_aClearButton = new NSButton();
            m_aClearButton.Image = aImage;
            m_aClearButton.SetButtonType(NSButtonType.MomentaryPushIn);
            m_aClearButton.Bordered = false;
            m_aClearButton.Cell.AccessibilityLabel = Txt.Get("DatePickerRemoveDate");
            m_aClearButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
            // Fixed 24 by 24 frame; Layout only moves its origin, so this width is what the
            // right-hand arithmetic there subtracts.
            m_aClearButton.SetFrameSize(new CGSize(24, 24));
            AddSubview(m_aClearButton);

            // PopUpHelperButton
            m_aPopUpHelperButton = Galvira.Forms.ElementFactory.CreateImageButton(
                Galvira.Mac.Image.Resize(
                   FormIconsSourceCollection.Singleton.GetImage(FormAccessory.Calendar),
                   new CGSize(18, 18)),
                Txt.Get("DatePicker_CalendarButtom")
            );
            m_aPopUpHelperButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
            m_aPopUpHelperButton.SetButtonType(NSButtonType.MomentaryPushIn);
            m_aPopUpHelperButton.Bordered = false;
            m_aPopUpHelperButton.Activated += OnPopOver;
            AddSubview(m_aPopUpHelperButton);

            // Not Selected Button
            m_sOptionalText = Txt.Get("DatePickerOptionalUnselected");
            m_sMandatoryText = Txt.Get("DatePickerMandatoryUnselected");
            m_aNotSelectedButton = new NSButton();
            m_aNotSelectedButton.SetButtonType(NSButtonType.MomentaryPushIn);
            m_aNotSelectedButton.Bordered = false;
            m_aNotSelectedButton.BezelStyle = NSBezelStyle.Rounded;
            m_aNotSelectedButton.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // Stays hidden until _RefreshState finds the MinValue value.
            m_aNotSelectedButton.Hidden = true;
            m_aNotSelectedButton.Activated += NotSelectedButton_Activated;
            m_aNotSelectedButton.Font = m_aDatePicker.Font;
            // Shift left two points to line up properly
            var rectButton = m_aNotSelectedButton.Cell.ControlView.Frame;
            m_aNotSelectedButton.Cell.ControlView.SetFrameOrigin(new CGPoint(rectButton.X - 2, rectButton.Y));
            AddSubview(m_aNotSelectedButton);

            // Defaults, public methods will update them.
            MinDate = DateTime.MinValue;
            // These map to DistantPast and DistantFuture, so the picker starts with no effective
            // range limit.
            MaxDate = DateTime.MaxValue;

            // Date Formatter
            m_aDateFormatter = new NSDateFormatter();
            m_aDateFormatter.DateStyle = NSDateFormatterStyle.Short;
            m_aDateFormatter.TimeStyle = NSDateFormatterStyle.None;

            // Handlers are wired only after every subview exists, and _RefreshState comes last
            // because it touches all four subviews and Layer.
            m_aClearButton.Activated += ClearButton_Activated;
            m_aDatePicker.Activated += DatePicker_Activated;

            _RefreshState();
            NeedsLayout = true;
        }
        
        public DateTime DateValue
        {
            get
            {
                return _GetDatePickerValue();
            }
            set
            {
                // The value is stored in UTC and turned back to local time by _GetDatePickerValue;
                // for example, local midnight in a UTC+2 zone is stored as 22:00 UTC on the
                // previous day and reads back as midnight.
                DateTime dtUTC = value.ToUniversalTime();
                m_aDatePicker.DateValue = DateTimeToNSDate(dtUTC);
                // Refreshing here switches between the picker and the not-selected button when the
                // value moves into or out of the no-date state.
                _RefreshState();
            }
        }

        public NSDatePickerElementFlags DateElementFlags
        {
            get { return m_aDatePicker.DatePickerElements; }
            set { m_aDatePicker.DatePickerElements = value; }
        }

        public string DateString
        {
            get
            {
                // With no date this returns null rather than formatting DistantPast.
                if (DateValue == DateTime.MinValue)
                {
                    return null;
                }

                // Formats the inner picker's NSDate directly, so the text follows the formatter's
                // short style, not the picker's element flags.
                return m_aDateFormatter.StringFor(m_aDatePicker.DateValue);
            }
        }

        // Date Getters / Setters

        public DateTime MinDate
        {
            // DistantPast and DistantFuture come back as MinValue and MaxValue, so an unlimited
            // bound reads as the DateTime extremes.
            get { return NSDateToDateTime(m_aDatePicker.MinDate); }
            set { m_aDatePicker.MinDate = DateTimeToNSDate(value); }
        }

        public DateTime MaxDate
        {
            get { return NSDateToDateTime(m_aDatePicker.MaxDate); }
            set { m_aDatePicker.MaxDate = DateTimeToNSDate(value); }
        }

        // Mandatory

        public bool Mandatory
        {
            get { return m_fMandatory; }
            set
            {
                m_fMandatory = value;
                _RefreshState();
                // Layout differs by mode: the mandatory arrangement stretches the picker and
                // leaves no room for a clear button.
                NeedsLayout = true;
            }
        }

        public string MandatoryText
        {
            get { return m_sMandatoryText; }
            set
            {
                m_sMandatoryText = value;
                // The refresh rewrites the not-selected title from the text of the current mode,
                // so a new text shows at once when this mode is active.
                _RefreshState();
            }
        }

        public string OptionalText
        {
            get { return m_sOptionalText; }
            set
            {
                m_sOptionalText = value;
                _RefreshState();
            }
        }

        void OnPopOver(object sender, EventArgs e)
        {
            // Only the first click builds the popover, so the two handlers below are subscribed
            // once.
            if (m_aSelectDatePopoverController == null)
            {
                m_aSelectDatePopoverController = new SelectDatePopoverController();

                m_aPopOver = new NSPopover();
                // A transient popover closes when the user clicks outside it.
                m_aPopOver.Behavior = NSPopoverBehavior.Transient;
                m_aPopOver.ContentViewController = m_aSelectDatePopoverController;

                // With a non-light app theme the popover is forced to the light Aqua appearance.
                if (AppThemeImplBase<NSColor>.Singleton.IsLightTheme == false)
                {
                    m_aPopOver.Appearance =
                            NSAppearance.GetAppearance(NSAppearance.NameAqua);
                }

                // A date chosen in the popover is written into the inner picker and reported
                // through DateChanged.
                m_aSelectDatePopoverController.Changed += (object s, EventArgs o) =>
                {
                    m_aDatePicker.DateValue = m_aSelectDatePopoverController.Date;
                    OnDateChanged(EventArgs.Empty);
                };

                // Keeps the popover's date in step with dates typed into the inner picker; this
                // runs alongside DatePicker_Activated.
                m_aDatePicker.Activated += (object x, EventArgs o) =>
                {
                    m_aSelectDatePopoverController.Date = m_aDatePicker.DateValue;
                };
            }

            // Each opening copies the current date and bounds into the popover again, since they
            // may have changed since the previous opening.
            m_aSelectDatePopoverController.Date = m_aDatePicker.DateValue;
            if (m_aDatePicker.MinDate != null)
            {
                m_aSelectDatePopoverController.MinDate = m_aDatePicker.MinDate;
            }
            if (m_aDatePicker.MaxDate != null)
            {
                m_aSelectDatePopoverController.MaxDate = m_aDatePicker.MaxDate;
            }

            if (m_aPopOver.Shown == false)
            {
                // An empty rect anchors the popover to the calendar button's bounds, opening off
                // its right edge; a popover already shown is left alone.
                m_aPopOver.Show(CGRect.Empty, m_aPopUpHelperButton, NSRectEdge.MaxXEdge);
            }
        }

        #region Sets and Handlers

        public bool Enabled
        {
            get
            {
                return m_fEnabled;
            }
            set
            {
                m_fEnabled = value;
                // Only the enabled flags and the border colour follow this flag in _RefreshState;
                // visibility does not.
                _RefreshState();
            }
        }

        protected virtual void OnDateChanged(EventArgs e)
        {
            if (DateChanged != null)
            {
                DateChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Visibility depends on two inputs: Mandatory, and whether the value is MinValue. An empty
        /// value shows only the not-selected button on a divider-coloured background. A set date
        /// shows the picker and the calendar button, plus the clear button in optional mode.
        /// </summary>
        private void _RefreshState()
        {
            // State based on control state
            DateTime dtControlValue = _GetDatePickerValue();

            //
            // If not enabled on the canvas, disable certain elements and make grey
            //

            m_aNotSelectedButton.Enabled = m_fEnabled;
            m_aPopUpHelperButton.Enabled = m_fEnabled;
            m_aDatePicker.Enabled = m_fEnabled;
            m_aClearButton.Enabled = m_fEnabled;

            // When disabled, the border uses the ThemeDisabled form of the divider colour.
            Layer.BorderColor = (m_fEnabled) ? AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor : 
                AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.ThemeDisabled().CGColor;
            
            // If mandatory, the clear button is not displayed
            if (Mandatory)
            {
                // In mandatory mode the user has no button to clear the date back to MinValue,
                // because the clear button stays hidden in both sub-cases.
                m_aClearButton.Hidden = true;

                // Set the mandatory "Not Selected" text
                _SetNotSelectedTextColor(m_sMandatoryText, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary);

                if (dtControlValue == DateTime.MinValue)
                {
                    m_aDatePicker.Hidden = true;
                    m_aPopUpHelperButton.Hidden = true;

                    // Display Not Selected
                    m_aNotSelectedButton.Hidden = false;

                    Layer.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
                }
                else
                {
                    // Display NSDatePicker
                    m_aDatePicker.Hidden = false;
                    m_aPopUpHelperButton.Hidden = false;
                    m_aNotSelectedButton.Hidden = true;
                    Layer.BackgroundColor = m_aColorEnabled.CGColor;
                }
            }
            else
            {
                // Set "Not Selected", because when not mandatory its a button
                m_aNotSelectedButton.Title = m_sOptionalText;
                // The attributed title set here replaces the plain Title assigned just above and
                // adds the text colour.
                _SetNotSelectedTextColor(m_sOptionalText, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary);

                // If either value is equal to minimum, do not display an actual date
                // Show NOT SELECTED
                if (dtControlValue == DateTime.MinValue)
                {
                    m_aDatePicker.Hidden = true;
                    m_aClearButton.Hidden = true;
                    m_aPopUpHelperButton.Hidden = true;

                    // Display Not Selected
                    m_aNotSelectedButton.Hidden = false;

                    Layer.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
                }
                else
                {
                    // Display NSDatePicker
                    m_aDatePicker.Hidden = false;
                    m_aPopUpHelperButton.Hidden = false;
                    m_aClearButton.Hidden = false;
                    m_aNotSelectedButton.Hidden = true;
                    Layer.BackgroundColor = m_aColorEnabled.CGColor;
                }
            }
        }

        /// <summary>
        /// FromObjectsAndKeys takes the values first, so the colour list is passed as the values
        /// and ForegroundColor as the key, giving a dictionary that maps ForegroundColor to aColor.
        /// The accessibility label is set to the same text as the visible title.
        /// </summary>
        private void _SetNotSelectedTextColor(string sText, NSColor aColor)
        {
            var attrKeys = new System.Collections.Generic.List<NSObject>();
            attrKeys.Add(aColor);
            var attrObjects = new System.Collections.Generic.List<NSObject>();
            attrObjects.Add(NSStringAttributeKey.ForegroundColor);
            NSDictionary attrDict = NSDictionary.FromObjectsAndKeys(attrKeys.ToArray(), attrObjects.ToArray());
            m_aNotSelectedButton.Cell.AccessibilityLabel = sText;
            m_aNotSelectedButton.Cell.AttributedTitle = new NSAttributedString(sText, attrDict);
        }

        public override void Layout()
        {
            base.Layout();
            CGRect aBounds = Bounds;

            // Resize the picker
            // http://stackoverflow.com/questions/24000321/nsdatepicker-size-to-fit
            m_aDatePicker.SizeToFit();

            // Four-point gap kept between the right-hand buttons and the view's right edge.
            int nSpacing = 4;
            if (!Mandatory)
            {
                m_aNotSelectedButton.Frame = new CGRect(0, 0, aBounds.Width, aBounds.Height);
                m_aDatePicker.Frame = new CGRect(4, (aBounds.Height - m_aDatePicker.Frame.Height) / 2,
                                                     m_aDatePicker.Frame.Width, m_aDatePicker.Frame.Height);
                // The clear button sits to the left of the calendar button, which then starts at
                // the clear button's right edge. For example, bounds of 200 by 30 and a calendar
                // button 24 points wide put the clear button at (148, 3) and the calendar button
                // at x 172, ending at 196.
                m_aClearButton.SetFrameOrigin(new CGPoint(aBounds.Width - m_aPopUpHelperButton.Frame.Width - m_aClearButton.Frame.Width - nSpacing,
                                                      (aBounds.Height - m_aClearButton.Frame.Height) / 2));
                m_aPopUpHelperButton.SetFrameOrigin(new CGPoint(m_aClearButton.Frame.Right, (aBounds.Height - m_aPopUpHelperButton.Frame.Height) / 2));
            }
            else
            {
                m_aNotSelectedButton.Frame = new CGRect(0, 0, aBounds.Width, aBounds.Height);
                // Mandatory mode has no clear button, so the picker widens into the space left of
                // the calendar button instead of keeping its fitted width.
                m_aDatePicker.Frame = new CGRect(4, (aBounds.Height - m_aDatePicker.Frame.Height) / 2,
                                                     aBounds.Width - m_aPopUpHelperButton.Frame.Width - nSpacing, m_aDatePicker.Frame.Height);
                m_aPopUpHelperButton.SetFrameOrigin(new CGPoint(aBounds.Width - m_aPopUpHelperButton.Frame.Width - nSpacing,
                                                      (aBounds.Height - m_aPopUpHelperButton.Frame.Height) / 2));
            }
        }

        public NSFont Font
        {
            get
            {
                return m_aDatePicker.Font;
            }
            set
            {
                m_aDatePicker.Font = value;
                // The not-selected button shares the font so that both states use the same type.
                m_aNotSelectedButton.Font = value;
            }
        }

        public override CGSize IntrinsicContentSize
        {
            get
            {
                // Auto layout sizes the view from the inner picker alone; the buttons are not
                // included.
                return m_aDatePicker.IntrinsicContentSize;
            }
        }

        public override NSView NextKeyView
        {
            get
            {
                // Returning the inner picker lets keyboard navigation move into the date fields.
                return m_aDatePicker;
            }
            set
            {
                // A null assignment is ignored, so the picker's existing key-view link is kept.
                if (value == null)
                {
                    return;
                }
                m_aDatePicker.NextKeyView = value;
            }
        }

        public static DateTime NSDateToDateTime(NSDate date)
        {
            // The NSDate sentinels map back to the DateTime extremes; any other date is cast
            // directly.
            if (date == NSDate.DistantFuture) return DateTime.MaxValue;
            if (date == NSDate.DistantPast) return DateTime.MinValue;

            return (DateTime)date;
        }

        public static NSDate DateTimeToNSDate(DateTime date)
        {
            // The extremes become the NSDate sentinels first, which keeps them away from the Kind
            // handling and the cast below.
            if (date == DateTime.MaxValue)
            {
                return NSDate.DistantFuture;
            }
            if (date == DateTime.MinValue)
            {
                return NSDate.DistantPast;
            }

            if (date.Kind == DateTimeKind.Unspecified)
            {
                // not all dates can be converted to local time - thus be sure to set a DateTimeKind
                date = DateTime.SpecifyKind(date, DateTimeKind.Local);
            }

            return (NSDate)date;
        }

        private DateTime _GetDatePickerValue()
        {
            DateTime dt = NSDateToDateTime(m_aDatePicker.DateValue);

            // The sentinels skip ToLocalTime so that they still compare equal to MinValue and
            // MaxValue after the round trip.
            if (dt == DateTime.MinValue || dt == DateTime.MaxValue)
            {
                return dt;
            }

            return dt.ToLocalTime();
        }

        private void NotSelectedButton_Activated(object sender, EventArgs args)
        {
            // Set to today if its set to min
            if (_GetDatePickerValue() == DateTime.MinValue)
            {
                DateValue = DateTime.Today;
            }

            _RefreshState();
            OnDateChanged(EventArgs.Empty);
        }

        private void ClearButton_Activated(object sender, EventArgs e)
        {
            // Stores the MinValue value, which the DateValue setter's _RefreshState turns into the
            // not-selected state.
            DateValue = DateTime.MinValue;
            NeedsLayout = true;
            _RefreshState();
            OnDateChanged(EventArgs.Empty);
        }

        private void DatePicker_Activated(object sender, EventArgs e)
        {
            // Typed edits only raise DateChanged; visibility is not recomputed here.
            OnDateChanged(EventArgs.Empty);
        }

    }
}
