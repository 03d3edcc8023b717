using System;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The process's command line: options such as <c>-Cmd</c> and options with a value (<c>-Wallet path</c>).
	/// </summary>
	public class AppArgs
		{
		private readonly string[] m_vArgs;

		/// <summary>
		/// Reads the given command line (as Environment.GetCommandLineArgs gives it: the program first).
		/// </summary>
		public AppArgs(string[] vArgs)
			{
			m_vArgs = vArgs ?? new string[0];
			}

		/// <summary>
		/// The arguments after the program's name.
		/// </summary>
		public string[] Args
			{
			get { return m_vArgs.Length > 0 ? m_vArgs[1..] : m_vArgs; }
			}

		/// <summary>
		/// True when the option (e.g. "-Cmd") is on the command line; case is ignored.
		/// </summary>
		public bool GetBoolOption(string sOption)
			{
			return _IndexOf(sOption) >= 0;
			}

		/// <summary>
		/// The value that follows the option ("-Wallet path" gives "path"), or null when the option or its value is missing.
		/// </summary>
		public string GetOption(string sOption)
			{
			int nIndex = _IndexOf(sOption);
			if (nIndex < 0 || nIndex + 1 >= m_vArgs.Length)
				{
				return null;
				}
			return m_vArgs[nIndex + 1];
			}

		private int _IndexOf(string sOption)
			{
			for (int i = 1; i < m_vArgs.Length; i++)
				{
				if (string.Equals(m_vArgs[i], sOption, StringComparison.OrdinalIgnoreCase))
					{
					return i;
					}
				}
			return -1;
			}
		}
	}
