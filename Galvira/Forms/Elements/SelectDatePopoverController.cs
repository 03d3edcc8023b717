using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// The content of the date picker's popover: a calendar in which the user picks a day.
	/// </summary>
	public class SelectDatePopoverController : NSViewController
		{
		/// <summary>
		/// The view is the calendar plus MARGIN on every side: 139 + 2·8 = 155 by 148 + 2·8 = 164
		/// points.
		/// </summary>
		private const int MARGIN = 8;
		private const int CALENDARWIDTH = 139;
		private const int CALENDARHEIGHT = 148;

		private NSDatePicker m_aCalendar;

		/// <summary>
		/// Raised when the user picks another day.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Creates the controller and its calendar view.
		/// </summary>
		public SelectDatePopoverController()
			{
			m_aCalendar = new NSDatePicker(new CGRect(MARGIN, MARGIN, CALENDARWIDTH, CALENDARHEIGHT))
				{
				DatePickerStyle = NSDatePickerStyle.ClockAndCalendar,
				DatePickerElements = NSDatePickerElementFlags.YearMonthDateDay,
				Bordered = false,
				DrawsBackground = false
				};
			m_aCalendar.Activated += Calendar_Activated;

			var aView = new NSView(new CGRect(0, 0, CALENDARWIDTH + 2 * MARGIN, CALENDARHEIGHT + 2 * MARGIN));
			aView.AddSubview(m_aCalendar);
			View = aView;
			// The popover takes its size from PreferredContentSize.
			PreferredContentSize = aView.Frame.Size;
			}

		/// <summary>
		/// The picked day.
		/// </summary>
		public NSDate Date
			{
			get { return m_aCalendar.DateValue; }
			set
				{
				// A null date is ignored, and the calendar keeps the day it shows.
				if (value != null)
					{
					m_aCalendar.DateValue = value;
					}
				}
			}

		/// <summary>
		/// The earliest day that can be picked, or null.
		/// </summary>
		public NSDate MinDate
			{
			get { return m_aCalendar.MinDate; }
			set { m_aCalendar.MinDate = value; }
			}

		/// <summary>
		/// The latest day that can be picked, or null.
		/// </summary>
		public NSDate MaxDate
			{
			get { return m_aCalendar.MaxDate; }
			set { m_aCalendar.MaxDate = value; }
			}

		/// <summary>
		/// Removes the calendar's handler.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			// Unhooks the handler so the calendar no longer calls into a disposed controller.
			if (fDisposing && m_aCalendar != null)
				{
				m_aCalendar.Activated -= Calendar_Activated;
				}
			base.Dispose(fDisposing);
			}

		private void Calendar_Activated(object sender, EventArgs e)
			{
			// Listeners read Date to get the new day.
			Changed?.Invoke(this, EventArgs.Empty);
			}
		}
	}
