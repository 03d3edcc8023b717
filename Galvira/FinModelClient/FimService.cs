namespace Galvira.FinModelClient
{
	/// <summary>
	/// The FinModel application service: the app's model offered to other local clients. Here it is in-process only
	/// (no listening socket, no network): installing it registers the service.
	/// </summary>
	public class FimService
	{
		private static FimService g_aSingleton;

		private readonly bool m_fRemoteCalls;

		private FimService(bool fRemoteCalls)
		{
			m_fRemoteCalls = fRemoteCalls;
		}

		/// <summary>
		/// The installed service, null before <see cref="Install"/>.
		/// </summary>
		public static FimService Singleton
		{
			get { return g_aSingleton; }
		}

		/// <summary>
		/// True when the service also accepts remote calls (never here: it has no network).
		/// </summary>
		public bool RemoteCalls
		{
			get { return m_fRemoteCalls; }
		}

		/// <summary>
		/// Installs the service once.
		/// </summary>
		/// <param name="fRemoteCalls">Accept remote calls as well</param>
		public static void Install(bool fRemoteCalls)
		{
			if (g_aSingleton == null)
			{
				g_aSingleton = new FimService(fRemoteCalls);
			}
		}
	}
}
