using System;
using System.Diagnostics.CodeAnalysis;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	/// <summary>
	/// Form toobar component factory in dock
	/// </summary>
	public class FormToolbarDockComponentFactory : IFormToolbarComponentFactory
	{
		/// <summary>
		/// Supplies the button each component wraps. It is called once per AddToolbarComponent, so
		/// it alone decides whether components share a button or get new ones.
		/// </summary>
		private Func<ShinyButton> m_aGetButton;

		/// <summary>
		///	Constructor
		/// </summary>
		/// <param name="aGetButton">Method to get button</param>
		public FormToolbarDockComponentFactory(Func<ShinyButton> aGetButton)
		{
			m_aGetButton=aGetButton;
		}

		/// <summary>
		/// Add form toolbar component
		/// </summary>
		/// <param name="aPanel">Panel</param>
		/// <param name="nKind">Button kind</param>
		/// <returns></returns>
		public FormToolbarComponent AddToolbarComponent(FormPanelImpl aPanel, FormButtonKind nKind)
		{
			// The component wraps whatever the delegate returns, whatever nKind asks for.
			ShinyButton aShinyButton = m_aGetButton();
			return new FormToolbarComponentImpl(aPanel, aShinyButton,nKind);
		}
	}

    /// <summary>
    /// Form toolbar component factory in the panel toolbar
    /// </summary>
    public class FormToolbarComponentFactory : IFormToolbarComponentFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FormToolbarComponentFactory()
        {
        }

        /// <summary>
        /// Add toolbar component
        /// </summary>
        /// <param name="aPanel">Panel</param>
        /// <param name="nKind">FormButtonKind</param>
        /// <returns></returns>
        public FormToolbarComponent AddToolbarComponent(FormPanelImpl aPanel, FormButtonKind nKind)
        {
            NSButton aInvokerButton = null;
            // ImageButton gets an image button and every other kind a text button. Both are added
            // on the left of the panel's own toolbar, with empty text and null for the remaining
            // arguments.
            if (nKind == FormButtonKind.ImageButton)
            {
                aInvokerButton = aPanel.FormPanelToolBar.AddLeftImageToolBarButton(string.Empty, null, null);
            }
            else 
            {
                aInvokerButton = aPanel.FormPanelToolBar.AddLeftTextToolBarButton(string.Empty, null);
            }
            return new FormToolbarComponentImpl(aPanel, aInvokerButton, nKind);
        }
    }
}
