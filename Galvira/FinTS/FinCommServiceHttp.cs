namespace Galvira.FinTS
{
	/// <summary>
	/// The FinTS communication service over HTTP. The banks' servers can't be had here: the online layer talks to the
	/// replacement bank (stubs/Bank) in-process, so only the service's switches live here.
	/// </summary>
	public static class FinCommServiceHttp
	{
		/// <summary>
		/// Accept server certificates that fail validation (command line option <c>-IgnoreSSLErrors</c>).
		/// </summary>
		public static bool IgnoreSSLErrors { get; set; }
	}
}
