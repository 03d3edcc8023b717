using System;

namespace Galvira.Forms
{
    /// <summary>
    /// Represents a <see cref="FormSelectorComponent"/> selectable item.
    /// </summary>
    public interface IFormSelectorItem
    {

        /// <summary>
        /// Gets the selectable item.
        /// </summary>
        object Object { get; }

        /// <summary>
        /// Gets the icon name.
        /// </summary>
        string IconName { get; }

        /// <summary>
        /// Gets the primary text.
        /// </summary>
        string PrimaryText { get; }

        /// <summary>
        /// Gets the secondary text.
        /// </summary>
        string SecondaryText { get; }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        string ValueText { get; }

        /// <summary>
        /// Gets the <see cref="FormSelectorItemFlags"/> for the item.
        /// </summary>
        FormSelectorItemFlags Flags { get; }

    }
}
