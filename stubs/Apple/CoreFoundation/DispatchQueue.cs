// Stand-in for Apple's CoreFoundation (Grand Central Dispatch) framework (BankingZV runs on Linux): the main queue only.
using System;
using Foundation;

namespace CoreFoundation
{
	/// <summary>
	/// A dispatch queue. The stand-in has one: the main queue, which is the main thread's run loop
	/// (the same queue as InvokeOnMainThread), so work dispatched to it runs when the main thread runs its queue.
	/// </summary>
	public class DispatchQueue : NSObject
	{
		static readonly DispatchQueue s_aMainQueue = new DispatchQueue();

		DispatchQueue() { }

		/// <summary>The queue of the main thread.</summary>
		public static DispatchQueue MainQueue => s_aMainQueue;

		/// <summary>The queue's label.</summary>
		public string Label => "com.apple.main-thread";

		/// <summary>Queues the action and returns.</summary>
		public void DispatchAsync(Action action) => Foundation.MainQueue.Post(action);

		/// <summary>Runs the action on the queue and waits for it (at once on the main thread).</summary>
		public void DispatchSync(Action action) => Foundation.MainQueue.Send(action);
	}
}
