using System;

namespace Galvira.AppBase
	{
	/// <summary>
	/// A library of named images read from an image-library file (.bin).
	/// The library files are missing art: every name gives a placeholder image made by the library's factory.
	/// </summary>
	public class AppImageLibrary<T>
		{
		private readonly Func<string, T> m_fnCreateImage;

		/// <summary>
		/// Creates the library of a file.
		/// </summary>
		public AppImageLibrary(string sFileName, bool fMonochrome, Func<string, T> fnCreateImage)
			{
			FileName = sFileName;
			Monochrome = fMonochrome;
			m_fnCreateImage = fnCreateImage;
			}

		/// <summary>
		/// The library file.
		/// </summary>
		public string FileName { get; }

		/// <summary>
		/// True when the images are monochrome masks meant to be tinted.
		/// </summary>
		public bool Monochrome { get; }

		/// <summary>
		/// The image of this name.
		/// </summary>
		public T GetImage(string sName)
			{
			return m_fnCreateImage(sName);
			}
		}
	}
