/*
 * Wraps a switch-style NSButton with a FormCheckBoxCell as a form checkbox. The button state and
 * the component's nullable CheckedState are kept in step in both directions through the two
 * _ConvertState overloads. Three-state support, an optional tinted icon on the cell and a bold
 * header style are applied to the button as those properties change. There is no read-only view.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.AppBase;
using Galvira.AppBase.Mac;
using Galvira.Mac;

namespace Galvira.Forms
{
	internal class FormCheckBoxComponentImpl : FormCheckBoxComponent
	{
	    public static readonly nfloat Height = (nfloat)24;
		
		private NSButton m_aCheckBox;
	
		public FormCheckBoxComponentImpl(string sCheckBoxLabel, FormPanelImpl aPanel) : base(aPanel)
		{
			m_aCheckBox = FormComponentFactoryImpl.CreateCheckBoxButton(sCheckBoxLabel);
			// The cell is replaced before the font and title are set, since those go to the
			// control's current cell and would be lost along with an old one.
			m_aCheckBox.Cell = new FormCheckBoxCell();
			m_aCheckBox.Font = AppTheme.Singleton.GetFont(AppThemeFonts.Small);
			m_aCheckBox.Title = sCheckBoxLabel;
			m_aCheckBox.SetButtonType(NSButtonType.Switch);
			m_aCheckBox.AllowsMixedState = false;
			m_aCheckBox.Activated += CheckBox_Activated;
			
			SetComponentView(m_aCheckBox, null, null, null);
			SetAccessibilty();
		}
		
		protected override void Dispose(bool fDisposing)
		{
			if ( m_aCheckBox != null )
			{
				m_aCheckBox.Activated -= CheckBox_Activated;
			}
			
			base.Dispose(fDisposing);
		}
		
		public override bool HasReadOnlyView
		{
			get { return false; }
		}

		public override NSView GetControl()
		{
			return m_aCheckBox;
		}
		
		protected override void SetAccessibilty()
		{
			base.SetAccessibilty();
		}
		
		public override NSView GetKeyView()
		{
			return m_aCheckBox;
		}
		
		public override void SetNextKeyView(NSView aView)
		{
			m_aCheckBox.NextKeyView = aView;
		}
	
		#region UI Responders
		protected override void OnCheckedChanged(EventArgs e)
		{
			m_aCheckBox.State = _ConvertState(CheckedState);

			base.OnCheckedChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			m_aCheckBox.Enabled = this.EffectiveEnabled;
			base.OnEnabledChanged(e);
		}
			
		private void CheckBox_Activated(object obj, EventArgs args)
		{
			// A click reads the button's new state into CheckedState; OnCheckedChanged handles the
			// opposite direction, writing CheckedState onto the button.
			CheckedState = _ConvertState(m_aCheckBox.State);
		}

		protected override void OnThreeStateChanged(EventArgs e)
		{
			base.OnThreeStateChanged(e);
			m_aCheckBox.AllowsMixedState = ThreeState;
			// Re-sends the state after AllowsMixedState changes, so the button shows the current
			// CheckedState under the new setting.
			m_aCheckBox.State = _ConvertState(CheckedState);
		}
		
		protected override void OnIconNameChanged(EventArgs e)
		{
			NSImage aImage = Form.GetImage(IconName);
			// The icon is tinted with the theme's secondary text colour before it reaches the
			// cell.
			aImage = Image.TintImage(aImage, AppTheme.Singleton.ShinyColorTextSecondary);
			
			FormCheckBoxCell aCheckBoxCell = m_aCheckBox.Cell as FormCheckBoxCell;
			
			if ( aCheckBoxCell != null )
			{
				aCheckBoxCell.CheckBoxImage = aImage;
			}
			
			base.OnIconNameChanged(e);
		}

		protected override void OnHeaderStyleChanged(EventArgs e)
		{
			base.OnHeaderStyleChanged(e);
			
			FormCheckBoxCell aCheckBoxCell = m_aCheckBox.Cell as FormCheckBoxCell;
			
			if ( aCheckBoxCell != null )
			{
				// Keeps the cell's point size and switches only between bold and regular system
				// font.
				aCheckBoxCell.Font = HeaderStyle ? NSFont.BoldSystemFontOfSize(aCheckBoxCell.Font.PointSize) : NSFont.SystemFontOfSize(aCheckBoxCell.Font.PointSize);
			}
		}
		#endregion 
		
		/// <summary>
		/// On maps to true and Off to false; Mixed or any other value maps to null.
		/// </summary>
		private bool? _ConvertState(NSCellStateValue nState)
		{
			switch ( nState )
			{
				case NSCellStateValue.On:
					return true;
				case NSCellStateValue.Off:
					return false;
				case NSCellStateValue.Mixed:
					return null;
			}
			
			return null;
		}
		
		/// <summary>
		/// Inverse mapping: null gives Mixed, true gives On, false gives Off.
		/// </summary>
		private NSCellStateValue _ConvertState(bool? nState)
		{
			if ( nState == null )
			{
				return NSCellStateValue.Mixed;
			}
			
			if ( (bool?)nState == true)
			{
				return NSCellStateValue.On;
			}
			
			return NSCellStateValue.Off;
		}
	}

}
