using System;
using System.Diagnostics.CodeAnalysis;

namespace Galvira.Forms
{
    /// <summary>
    /// Command base class
    /// </summary>
    public abstract class Command:CommandInfo
    {
		//Members
		private IFormHost m_aOwnerFormHost;
        private CommandCheckedState m_nCheckedState;
		private bool m_fEnabled = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sCommandID">Command ID</param>
		/// <param name="aOwnerFormHost">Owner form host</param>
		/// <param name="nType">Command type</param>
		protected Command(string sCommandID,IFormHost? aOwnerFormHost ,CommandType nType = CommandType.Command) : 
			base(sCommandID,nType)
		{
			m_aOwnerFormHost = aOwnerFormHost;
		}

		/// <summary>
		/// Dispose resources
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Base disposal runs first, then the host and all subscribers are dropped so this
			// command no longer holds them alive.
			m_aOwnerFormHost = null;
			EnabledChanged = null;
            CheckedChanged = null;
		}

		/// <summary>
		/// Execute the command
		/// </summary>
		/// <param name="aContext"></param>
		public abstract void Execute(object? aContext);
	
		#region Properties
		
		/// <summary>
		/// Get owner form host
		/// </summary>
		public IFormHost? OwnerFormHost
		{
			get 
			{
				return m_aOwnerFormHost; 
			}
		}

		/// <summary>
		/// Get is enabled state
		/// </summary>
		public bool IsEnabled
		{
			get
			{ 
				return m_fEnabled; 
			}
		}

        /// <summary>
        /// Get IsChecked state
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                // Unchecked maps to false and Checked to true; any other state, such as
                // Indeterminate, maps to null.
                switch(m_nCheckedState)
                {
                    case CommandCheckedState.Unchecked:return false;
                }
                if (m_nCheckedState == CommandCheckedState.Checked) 
                    return true;
                return null;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Refresh command's isEnabled property
        /// </summary>
        /// <param name="aContext"></param>
        public abstract void RefreshEnabledState(object? aContext);

		#endregion

		#region Protected methods

		/// <summary>
		/// Set isEnabled property
		/// </summary>
		protected void SetEnabled(bool fEnable)
		{
			// EnabledChanged is raised only on a real change; calling with the current value
			// raises nothing.
			if (fEnable != m_fEnabled)
			{
				m_fEnabled = fEnable;
				OnEnabledChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        /// Set isChecked property
        /// </summary>
        protected void SetChecked(bool? fChecked)
        {
            // Null means Indeterminate. Going through CheckedState means CheckedChanged is raised
            // only when the state actually changes.
            if (fChecked != null)
            {
                CheckedState = fChecked.Value ? CommandCheckedState.Checked : CommandCheckedState.Unchecked;
            }
            else
            {
                CheckedState = CommandCheckedState.Indeterminate;
            }
        }
		#endregion

		#region Events
		
		/// <summary>
		/// On enabled changed event
		/// </summary>
		public event EventHandler? EnabledChanged;

        /// <summary>
        /// Get/set check state
        /// </summary>
        public CommandCheckedState CheckedState
        {
            get
            {
                return m_nCheckedState;
            }
            set
            {
                // Assigning the current state raises no CheckedChanged.
                if (value != m_nCheckedState)
                {
                    m_nCheckedState = value;
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// On checked changed event
        /// </summary>
        public event EventHandler? CheckedChanged;

		/// <summary>
		/// On enabled changed event
		/// </summary>
		protected virtual void OnEnabledChanged(EventArgs aArgs)
		{
			// Handlers run synchronously on the calling thread, with this command as sender.
			if (EnabledChanged != null) EnabledChanged(this,aArgs);
		}

        /// <summary>
        /// On checked changed event
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs aArgs)
        {
            if (CheckedChanged != null) CheckedChanged(this, aArgs);
        }
        #endregion
    }
}
