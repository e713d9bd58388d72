/*
 * Runs a Sparkle update check every 30 minutes for the life of this object. The constructor takes
 * the shared updater and starts one background thread. That thread queues a check onto the main
 * thread and then sleeps, in a loop. Dispose stops the loop by interrupting the thread, and aborts
 * it if it has not ended within 500 ms.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using Foundation;
using Sparkle;

namespace DraneTo.Mac.Mac.Services
{
	[System.ComponentModel.Composition.Export]
	public class SoftwareUpdater : NSObject
	{
		#region Constants

		private const int MaxThreadJoinTimeInMilliseconds = 500;

		#endregion

		#region Fields

		readonly TimeSpan cheackForUpdateTimeSpan = TimeSpan.FromMinutes (30);
		SUUpdater cheackForUpdater;
		Thread checkForUpdateThread;

		#endregion

		#region Constructors

		public SoftwareUpdater ()
		{
			Initialize();
			StartCheckUpdateThread ();
		}

		#endregion

		#region Helpers

		private void Initialize()
		{
			cheackForUpdater = SUUpdater.SharedUpdater;
		}

		public void StartCheckUpdateThread()
		{
			// The null check stops a second call from starting another loop while one is running.
			if (checkForUpdateThread == null)
			{
				checkForUpdateThread = new Thread(() => MakeThreadCheckForUpdate());
				checkForUpdateThread.Start();
			}
		}

		#endregion

		#region Clean up methods

		private void StopCheckUpdateThread()
		{
			if (checkForUpdateThread == null)
			{
				return;
			}

			// Interrupt wakes the sleeping loop so it breaks out. Abort is used only if Join times
			// out.
			checkForUpdateThread.Interrupt();
			if (!checkForUpdateThread.Join(MaxThreadJoinTimeInMilliseconds))
			{
				checkForUpdateThread.Abort ();
			}

			checkForUpdateThread = null;
		}

		#endregion

		#region Thread Methods

		private void MakeThreadCheckForUpdate()
		{
			while (true)
			{
				// BeginInvokeOnMainThread does not wait, so the first check is queued as soon as
				// the thread starts and the loop goes straight to sleep.
				BeginInvokeOnMainThread(() => CheckForUpdate());
				try
				{
					Thread.Sleep(cheackForUpdateTimeSpan);
				}

				catch (ThreadInterruptedException)
				{
					break;
				}

				catch (ThreadAbortException)
				{
					break;
				}
			}
		}

		#endregion
        
		#region Update Methods

		private void CheckForUpdate()
		{
			try
			{
				// Any exception from the check is swallowed, so one failed check does not stop the
				// schedule.
				cheackForUpdater.CheckForUpdatesInBackground();
			}
			catch (Exception ex)
			{
			}
		}

		#endregion

		#region Virtual Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				StopCheckUpdateThread ();
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
