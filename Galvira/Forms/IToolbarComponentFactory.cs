using Galvira.AppBase;

namespace Galvira.Forms
{
	/// <summary>
	/// Creates toolbar components of a given button kind for a panel.
	/// </summary>
	public interface IFormToolbarComponentFactory
	{
		/// <summary>
		/// Adds a toolbar component.
		/// </summary>
		/// <returns>The created <see cref="FormToolbarComponent"/> instance</returns>
		FormToolbarComponent AddToolbarComponent(FormPanelImpl aPanel, FormButtonKind nKind);
	}
}
