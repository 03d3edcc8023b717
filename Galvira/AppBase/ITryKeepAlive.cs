using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The application delegate's auto-lock: user events keep the open wallet alive, the timeout locks it.
	/// </summary>
	public interface ITryKeepAlive
		{
		/// <summary>Restarts the auto-lock timeout; true also lifts a hold set by <see cref="StopTimeOut"/>.</summary>
		void KeepAlive(bool fOverridePrevention);

		/// <summary>Stops the auto-lock timeout; true also holds it stopped until KeepAlive(true).</summary>
		void StopTimeOut(bool fPreventFromRestartingTimeOut);

		/// <summary>Restarts the auto-lock timeout when the event is a user's input.</summary>
		void TryKeepAlive(NSEvent aEvent);
		}
	}
