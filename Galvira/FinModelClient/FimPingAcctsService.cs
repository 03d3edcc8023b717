namespace Galvira.FinModelClient
{
	/// <summary>
	/// The FinModel service that answers a partner's ping for the wallet's accounts. In-process only (no network): installing it registers the service.
	/// </summary>
	public class FimPingAcctsService
	{
		private static FimPingAcctsService g_aSingleton;

		private FimPingAcctsService()
		{
		}

		/// <summary>
		/// The installed service, null before <see cref="Install"/>.
		/// </summary>
		public static FimPingAcctsService Singleton
		{
			get { return g_aSingleton; }
		}

		/// <summary>
		/// Installs the service once.
		/// </summary>
		public static void Install()
		{
			if (g_aSingleton == null)
			{
				g_aSingleton = new FimPingAcctsService();
			}
		}
	}
}
