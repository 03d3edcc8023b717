namespace Galvira.FinModel
{
	/// <summary>
	/// A partner's hook into the online scripts (an OEM proxy may implement it); registered in <see cref="OnlineScript.Callbacks"/>.
	/// </summary>
	public interface IOnlineScriptCallback
	{
	}
}
