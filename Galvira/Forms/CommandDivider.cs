using System;
using System.Diagnostics.CodeAnalysis;

namespace Galvira.Forms
{
	/// <summary>
	/// Command divider class
	/// </summary>
    public sealed class CommandDivider : CommandInfo
    {
		/// <summary>
		/// Constructor
		/// </summary>
		public CommandDivider() : 
			base(Guid.NewGuid().ToString(),CommandType.Divider)
		{
		}
    }
}
