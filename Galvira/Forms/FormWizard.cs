using System.Collections.Generic;

namespace Galvira.Forms
{
    /// <summary>
    /// Tracks the panel being shown and a stack of panels visited, so Back retraces the path the
    /// user took rather than counting down.
    /// </summary>
    public abstract class FormWizard
    {
        /// <summary>
        /// Called by the CreatePanel wrapper.
        /// </summary>
        protected abstract FormPanel OnCreatePanel(int nPanelNumber);

        /// <summary>
        /// The wizard finished while it was showing.
        /// </summary>
        public abstract void WizardOK();

        /// <summary>
        /// The wizard was canceled while it was showing.
        /// </summary>
        public abstract void WizardCancel();

        /// <summary>
        /// The 0-based index of the panel the wizard is showing now.
        /// </summary>
        public int CurrentPanel
        {
            get
            {
                // -2 means not started; the first read replaces it with StartPanel.
                if (m_nCurrentPanel == -2)
                {
                    m_nCurrentPanel = StartPanel;
                }
                return m_nCurrentPanel;
            }
        }
        /// <summary>
        /// The current number of panels the user has visited to reach the current one.
        /// </summary>
        public int PanelHistoryCount
        {
            get
            {
                return m_vPanelHistory.Count;
            }
        }

        /// <summary>
        /// Transition to the next panel, selecting it from the next path from the current one.
        /// Call OnWizardNext().
        /// </summary>
        public bool WizardNext()
        {
            if (m_nCurrentPanel >= 0)
            {
                // The panel being left is pushed before the next one is chosen, so Back returns to
                // it.
                m_vPanelHistory.Push(m_nCurrentPanel);
                m_nCurrentPanel = OnWizardNext(m_nCurrentPanel);
            }
            // A negative result from OnWizardNext means there is no next panel; the call returns
            // false and later Next calls do nothing until Back restores a panel.
            return m_nCurrentPanel >= 0;
        }
        /// <summary>
        /// Go to the previous panel in the history.
        /// </summary>
        public bool WizardBack()
        {
            if (m_vPanelHistory.Count > 0)
            {
                // Back does not push the panel being left, so Next after Back chooses the path
                // again.
                m_nCurrentPanel = m_vPanelHistory.Pop();
                return true;
            }
            return false;
        }
        private Stack<int> m_vPanelHistory = new Stack<int>();
        private int m_nCurrentPanel = -2;
        
        /// <summary>
        /// Clear the panel history. Use this when the user starts a new process in the wizard. Does not affect the current panel.
        /// </summary>
        public void ClearPanelHistory()
        {
            m_vPanelHistory.Clear();
        }

        /// <summary>
        /// Create or configure the panel with number nPanelNumber.
        /// Call OnCreatePanel().
        /// </summary>
        public FormPanel CreatePanel(int nPanelNumber)
        {
            FormPanel aForm = OnCreatePanel(nPanelNumber);
            // Overwrites any title the subclass set on the panel, including with null.
            aForm.FormTitle = this.WizardTitle;
            return aForm;
        }

        //---------------

        /// <summary>
        /// Override to change the starting panel.
        /// </summary>
        public virtual int StartPanel
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The wizard title to pass to the FormTitle of each panel.
        /// </summary>
        public virtual string WizardTitle
        {
            get
            {
                return null;
            }
        }

        public virtual int OnWizardNext(int nPanelNumber)
        {
            // The default path is linear with no upper bound: 0 goes to 1, then 2.
            return nPanelNumber += 1;
        }
    }
}
