using Galvira.AppBase;

namespace Galvira.Forms
	{
	/// <summary>
	/// The theme as the list-box views name it: <c>AppThemeColor.Singleton</c> is the one theme object (<see cref="AppTheme"/>).
	/// </summary>
	public abstract class AppThemeColor : AppTheme
		{
		}
	}
