using System;

namespace Galvira.Mac
	{
	/// <summary>
	/// The corners of a view (e.g. the rounded ones of a RoundedEdgeView).
	/// </summary>
	[Flags]
	public enum Corners
		{
		/// <summary>No corner.</summary>
		None = 0,
		/// <summary>Top left corner.</summary>
		TopLeft = 1,
		/// <summary>Top right corner.</summary>
		TopRight = 2,
		/// <summary>Bottom left corner.</summary>
		BottomLeft = 4,
		/// <summary>Bottom right corner.</summary>
		BottomRight = 8,
		/// <summary>All corners.</summary>
		All = TopLeft | TopRight | BottomLeft | BottomRight,
		}
	}
