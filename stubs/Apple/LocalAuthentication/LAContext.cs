// Stand-in for Apple's LocalAuthentication framework (BankingZV runs on Linux): the context that asks the biometric sensor.
// There is no sensor unless a test says so (LAContext.StandInHasBiometrics) or the console has answered `touch ok|fail`;
// the sensor is the console: a prompt takes an answer already given (NSApplication.ConsoleTouchAnswer), else it reads
// console commands on the main thread until `touch ok`, `touch fail` or `cancel`. As in Apple's framework the reply
// runs on a thread of its own; the stand-in returns from EvaluatePolicy once the reply (and what it posted to the
// main thread) has run, so a caller on the main thread sees its outcome at once.
using System;
using System.Threading;
using AppKit;
using Foundation;

namespace LocalAuthentication
{
	/// <summary>The answer of EvaluatePolicy: success, or the error (domain com.apple.LocalAuthentication, code LAStatus).</summary>
	public delegate void LAContextReplyHandler(bool success, NSError error);

	/// <summary>A context for asking the user to prove presence with the biometric sensor.</summary>
	public class LAContext : NSObject
	{
		const string ERRORDOMAIN = "com.apple.LocalAuthentication";

		LABiometryType m_nBiometryType = LABiometryType.None;

		/// <summary>
		/// Stand-in only: true when the device has a (Touch ID) sensor. False by default; tests set it. A console answer
		/// (`touch ok|fail`) also sets it, as the console has then said that a sensor is there.
		/// </summary>
		public static bool StandInHasBiometrics { get; set; }

		/// <summary>Makes a context.</summary>
		public LAContext() { }

		/// <summary>Stand-in only: true once EvaluatePolicy has succeeded (the keychain then gives this context's query a protected item).</summary>
		internal bool StandInEvaluated { get; private set; }

		/// <summary>The sensor's kind; None until CanEvaluatePolicy has run.</summary>
		public virtual LABiometryType BiometryType => m_nBiometryType;

		/// <summary>True when the policy can be evaluated (a sensor is there); sets BiometryType.</summary>
		public virtual bool CanEvaluatePolicy(LAPolicy policy, out NSError error)
		{
			if (!_HasSensor()) {
				m_nBiometryType = LABiometryType.None;
				error = _Error(LAStatus.BiometryNotAvailable);
				return false;
			}
			m_nBiometryType = LABiometryType.TouchId;
			error = null;
			return true;
		}

		/// <summary>
		/// Asks the user (the console) to prove presence; reply runs on another thread with the outcome:
		/// `touch ok` success, `touch fail` AuthenticationFailed, `cancel` UserCancel, quit or end of input SystemCancel.
		/// </summary>
		public virtual void EvaluatePolicy(LAPolicy policy, string localizedReason, LAContextReplyHandler reply)
		{
			if (reply == null) {
				throw new ArgumentNullException(nameof(reply));
			}
			if (string.IsNullOrEmpty(localizedReason)) {
				throw new ArgumentException("The localized reason must not be empty.", nameof(localizedReason));
			}
			LAContextReplyHandler fnReply = reply;
			reply = (fSuccess, aReplyError) => { StandInEvaluated = fSuccess; fnReply(fSuccess, aReplyError); };
			if (!CanEvaluatePolicy(policy, out NSError aError)) {
				_Reply(reply, false, aError);
				return;
			}
			bool? fAnswer = NSApplication.HostTakeTouchAnswer();
			if (fAnswer.HasValue) {
				_Answer(reply, fAnswer, false);
			}
			else if (NSApplication.HostIsMainThread) {
				fAnswer = NSApplication.HostAskTouch(localizedReason, out bool fUserCancel);
				_Answer(reply, fAnswer, fUserCancel);
			}
			else {
				// the prompt reads the console on the main thread
				NSApplication.HostPostToMainThread(() => {
					bool? fPosted = NSApplication.HostAskTouch(localizedReason, out bool fPostedCancel);
					_Answer(reply, fPosted, fPostedCancel);
				});
			}
		}

		// ---- support ----

		/// <summary>A console answer says that a sensor is there.</summary>
		static bool _HasSensor()
		{
			if (NSApplication.ConsoleTouchAnswer.HasValue) {
				StandInHasBiometrics = true;
			}
			return StandInHasBiometrics;
		}

		static void _Answer(LAContextReplyHandler reply, bool? fAnswer, bool fUserCancel)
		{
			if (fAnswer == true) {
				_Reply(reply, true, null);
			}
			else if (fAnswer == false) {
				_Reply(reply, false, _Error(LAStatus.AuthenticationFailed));
			}
			else {
				_Reply(reply, false, _Error(fUserCancel ? LAStatus.UserCancel : LAStatus.SystemCancel));
			}
		}

		/// <summary>Runs the reply on a thread of its own; on the main thread, runs the main queue until it has run.</summary>
		static void _Reply(LAContextReplyHandler reply, bool fSuccess, NSError aError)
		{
			var aDone = new ManualResetEventSlim(false);
			ThreadPool.QueueUserWorkItem(_ => {
				try {
					reply(fSuccess, aError);
				}
				catch (Exception ex) {
					NSApplication.HostReportException(ex);
				}
				finally {
					aDone.Set();
				}
			});
			if (NSApplication.HostIsMainThread) {
				NSApplication.HostRunMainQueueUntil(() => aDone.IsSet);
			}
		}

		static NSError _Error(LAStatus nStatus)
		{
			string sText;
			switch (nStatus)
			{
				case LAStatus.AuthenticationFailed: sText = "Authentication was not successful because the user failed to provide valid credentials."; break;
				case LAStatus.UserCancel: sText = "Canceled by user."; break;
				case LAStatus.SystemCancel: sText = "Canceled by system."; break;
				default: sText = "Biometry is not available on this device."; break;
			}
			return new NSError(new NSString(ERRORDOMAIN), (nint)(long)nStatus, new NSDictionary("NSLocalizedDescription", sText));
		}
	}
}
