using System.Collections.Generic;

namespace Galvira.FinModel
{
	/// <summary>
	/// The online scripts of the model's online layer.
	/// </summary>
	public static class OnlineScript
	{
		private static readonly List<IOnlineScriptCallback> g_vCallbacks = new List<IOnlineScriptCallback>();

		/// <summary>
		/// The registered callbacks (e.g. a partner's OEM proxy), asked by the online scripts.
		/// </summary>
		public static List<IOnlineScriptCallback> Callbacks
		{
			get { return g_vCallbacks; }
		}
	}
}
