namespace Galvira.FinModelClient
{
	/// <summary>
	/// The FinModel accounting service (bookkeeping export for partners that support it, see ModelOEM.SupportsAccountingService). In-process only (no network): installing it registers the service.
	/// </summary>
	public class FimAccountingService
	{
		private static FimAccountingService g_aSingleton;

		private FimAccountingService()
		{
		}

		/// <summary>
		/// The installed service, null before <see cref="Install"/>.
		/// </summary>
		public static FimAccountingService Singleton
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
				g_aSingleton = new FimAccountingService();
			}
		}
	}
}
