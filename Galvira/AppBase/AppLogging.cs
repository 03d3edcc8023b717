using System;
using System.IO;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's log: each entry goes to the log file (in the app data folder) and to standard error.
	/// </summary>
	public class AppLogging
		{
		private readonly object m_aLock = new object();

		/// <summary>
		/// Creates the log that writes to the given file.
		/// </summary>
		public AppLogging(string sFileName)
			{
			FileName = sFileName;
			}

		/// <summary>
		/// The log file.
		/// </summary>
		public string FileName { get; }

		/// <summary>
		/// Logs a message.
		/// </summary>
		public void Message(string sMessage)
			{
			_Write(sMessage);
			}

		/// <summary>
		/// Logs an exception.
		/// </summary>
		public void Exception(Exception aException)
			{
			_Write("exception: " + aException);
			}

		/// <summary>
		/// Logs an exception with the place where it was caught.
		/// </summary>
		public void Exception(Exception aException, string sContext)
			{
			_Write(string.IsNullOrEmpty(sContext) ? "exception: " + aException : "exception in " + sContext + ": " + aException);
			}

		private void _Write(string sText)
			{
			Console.Error.WriteLine(sText);
			lock (m_aLock)
				{
				try
					{
					File.AppendAllText(FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sText + Environment.NewLine);
					}
				catch (IOException)
					{
					// standard error has it
					}
				catch (UnauthorizedAccessException)
					{
					}
				}
			}
		}
	}
