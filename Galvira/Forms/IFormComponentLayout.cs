using System.Runtime.InteropServices;
using Galvira.AppBase;

namespace Galvira.Forms
{
    /// <summary>
    /// Defines functionality for layouts for <see cref="FormComponent"/>s.
    /// </summary>
    /// <remarks>The <see cref="FormPanel"/> requires this interface for all the components that are part of the panel.</remarks>
    public interface IFormComponentLayout
    {
        /// <summary>
        /// Gets whether or not this component is visible.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Gets the component's height.
        /// </summary>
        NFloat GetComponentHeight();

        /// <summary>
        /// Sets the component's position and size within the layout.
        /// </summary>
        /// <param name="aRect">The layout rectangle for this component.</param>
        void SetComponentFrame(CoreGraphics.CGRect aRect);

        /// <summary>
        /// Gets the minimum height of the component.
        /// </summary>
        NFloat MinHeight { get; }
    }
}
