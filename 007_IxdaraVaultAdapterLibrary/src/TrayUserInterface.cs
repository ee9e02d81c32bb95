using System;
using System.Threading;
using System.Windows.Forms;
using GardaZo.POD;
using GardaZo.POD.Logging;
using Ixdara.Vault.AdapterLibrary.Properties;

using CultureInfo = System.Globalization.CultureInfo;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// Hosts the Vault notification icon in the NT System Tray area.
	/// </summary>
	internal class TrayUserInterface : DisposableObject
	{
		#region Constructor

		/// <summary>
		/// Starts a dedicated UI thread so the tray icon gets its own message loop, independent of
		/// the caller's thread. The thread receives the session as its start argument.
		/// </summary>
		public TrayUserInterface(ISessionController session)
		{
			try
			{
				uiThread_ = new Thread(
					new ParameterizedThreadStart(UIThreadMain)
					);
				uiThread_.Name = "Tray UI Thread";
				uiThread_.Start(session);
				// Mono's text layout is not safe on two UI threads at once, so the icon is made before
				// the caller goes on to show a dialog. A thread that failed before then has ended.
				while (created_ == false && uiThread_.IsAlive)
				{
					Thread.Sleep(TimeSpan.FromMilliseconds(100));
				}
			}
			catch
			{
				HandleConstructorException();
				throw;
			}
		}

		#endregion

		#region DisposableObject Members

		/// <summary>
		/// Stops the tray UI thread.
		/// </summary>
		protected override void OnDispose()
		{
			if (uiThread_ != null)
			{
				// Waits until the UI thread has built the context, since appContext_ is null
				// before then. If the UI thread failed during creation, created_ never becomes
				// true and the thread has ended: there is no loop to stop.
				while (created_ == false && uiThread_.IsAlive)
				{
					Thread.Sleep(TimeSpan.FromMilliseconds(100));
				}
				if (created_)
				{
					// terminate (exit) the application thread running in our
					// second UI thread.
					// Under Mono the message loop ends only when ExitThread runs on its own thread, and
					// its quit message goes to the context's main form: a hidden one made there with
					// its handle, which the context disposes.
					uiInvoker_.BeginInvoke(new MethodInvoker(() =>
					{
						Form quitTarget = new Form();
						IntPtr handle = quitTarget.Handle;
						appContext_.MainForm = quitTarget;
						appContext_.ExitThread();
					}));
				}

				// ExitThread only ends the message loop, so allow one second for the using blocks
				// to dispose the icon before the thread is aborted.
				if (!uiThread_.Join(TimeSpan.FromSeconds(1.0)))
				{
					logger_.LogWarning("Forced to abort Tray UI Thread");

					uiThread_.Abort();
				}
				uiThread_ = null;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Temporarily shows a balloon tip near the NotifyIcon.
		/// </summary>
		/// <param name="timeout">Time that the tip is shown.</param>
		/// <param name="message">The content of the tip.</param>
		/// <param name="icon">The icon to display</param>
		public void ShowBalloonTip(TimeSpan timeout, string message, ToolTipIcon icon)
		{
			try
			{
				// Here we try to be a bit patient, but not too patient.
				// We tell the system tray to pop a notification whenever
				// Vault becomes ready.  See if the icon is hooked up.
				while (created_ == false && uiThread_.IsAlive)
				{
					Thread.Sleep(TimeSpan.FromMilliseconds(100));
				}
				if (trayIcon_ != null)
				{
					// If we're here - the icon is operational
					// and we should be able to pop a notification.
					// Mono shows a balloon only when it is asked on the icon's own thread.
					uiInvoker_.BeginInvoke(new MethodInvoker(() => trayIcon_.ShowBalloonTip(timeout, message, icon)));
				}
			}
			catch (Exception e)
			{
				logger_.LogError("Failed to display balloon tip - {0}", e);
			}
		}

		#endregion

		#region Private Methods

        /// <summary>
        /// The thread entry point for the GUI thread.
        /// </summary>
        /// <param name="arg"> The session controller object.</param>
		private void UIThreadMain(object arg)
		{
			logger_.LogDebug("Tray UI Thread Started");

			try
			{
				// The fields are assigned inside the using statements so that other threads can
				// reach the context and icon. created_ is set only after both exist.
				using (ApplicationContext app = appContext_ = new ApplicationContext())
				{
					using (TrayNotifyIcon icon = trayIcon_ = new TrayNotifyIcon((ISessionController)arg))
					{
						// Calls from other threads reach this thread through this control's handle.
						uiInvoker_ = new Control();
						uiInvoker_.CreateControl();
						created_ = true;

						// Runs the message loop on this thread until ExitThread is called on
						// appContext_.
						Application.Run(appContext_);
					}
				}
			}
			catch (Exception e)
			{
				logger_.LogError("Exception occurred in Tray UI thread - {0}", e);
			}

			logger_.LogDebug("Tray UI Thread Stopped");
		}

		#endregion

		#region Private Fields

		private static ClassLogger logger_ = new ClassLogger();

		private Thread uiThread_;

		private TrayNotifyIcon trayIcon_;

		private ApplicationContext appContext_;

		private Control uiInvoker_;

		private Boolean created_ = false;

		#endregion
	}
}
