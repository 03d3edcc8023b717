using System;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's log: writes to standard error.
	/// </summary>
	public class AppLogging
		{
		/// <summary>
		/// Logs an exception.
		/// </summary>
		public void Exception(Exception aException)
			{
			Console.Error.WriteLine("exception: " + aException);
			}

		/// <summary>
		/// Logs an exception with the place where it was caught.
		/// </summary>
		public void Exception(Exception aException, string sContext)
			{
			Console.Error.WriteLine("exception in " + sContext + ": " + aException);
			}
		}
	}
