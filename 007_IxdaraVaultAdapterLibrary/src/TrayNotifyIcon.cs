using System;
using System.Diagnostics;
using System.Windows.Forms;
using GardaZo.POD;
using GardaZo.POD.Logging;
using Ixdara.Vault.AdapterLibrary.Properties;

using CultureInfo = System.Globalization.CultureInfo;
using Process = System.Diagnostics.Process;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// An object that manages a notification icon.
	/// </summary>
	internal class TrayNotifyIcon : DisposableObject
	{
        public TrayNotifyIcon(ISessionController session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			session_ = session;

			ContextMenu iconPopup = new ContextMenu();
            iconPopup.MenuItems.Add(
                new MenuItem("Display Admin Menu...",
                new EventHandler(AdminHandler))
            );
            iconPopup.MenuItems.Add(
                new MenuItem("Reprint Receipt...",
                new EventHandler(ReprintHandler))
            );
			// a visual delineator.
			iconPopup.MenuItems.Add( new MenuItem("-") );
            iconPopup.MenuItems.Add(
                new MenuItem("Reconfigure this Lane",
                new EventHandler(ReconfigureHandler))
            );
            iconPopup.MenuItems.Add(
                new MenuItem("Check for Software Updates",
                new EventHandler(UpdateCheckHandler))
            );
			iconPopup.MenuItems.Add(
				new MenuItem("Display Configuration",
				new EventHandler(DisplayConfigHandler))
			);
			// visual delineator.
			iconPopup.MenuItems.Add(
				new MenuItem("-")
			);
			iconPopup.MenuItems.Add(
				new MenuItem("About Vault",
				new EventHandler(AboutHandler))
			);
            // Exit is special and has a non-null tag.
            // This lets me avoid disabling it below.
            MenuItem exit = new MenuItem("Reset",
                new EventHandler(ExitHandler));
            // Reset is the only item with a non-null Tag, which is what lets OnMenuPopup keep it
            // enabled while busy.
            exit.Tag = true;
			iconPopup.MenuItems.Add(exit);

            // Setup the tray icon with the above context menu
            // and an icon that mimics lockdown.
            trayIcon_.Icon = Resources.Vault_Icon_Limited;
            trayIcon_.ContextMenu = iconPopup;
            // Item enablement is recomputed on every Popup rather than on state changes, so the
            // menu always reflects the current session and tray state.
            trayIcon_.ContextMenu.Popup += new EventHandler(OnMenuPopup);

			trayIcon_.Text = string.Format("Vault Session '{0}'", session_.SessionIdentifier);
			trayIcon_.Visible = true;
		}

		#region DisposableObject Members

		/// <summary>
		/// Hides the tray icon.
		/// </summary>
		protected override void OnDispose()
		{
			trayIcon_.Visible = false;
			trayIcon_.ContextMenu.Dispose();
			trayIcon_.Dispose();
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
			// The timeout is truncated to whole milliseconds, so 2.5 s becomes 2500. The tip title
			// reuses the hover text of the form "Vault Session 'id'".
			trayIcon_.ShowBalloonTip((int)timeout.TotalMilliseconds, trayIcon_.Text, message, icon);
		}

		#endregion

		#region Event Handlers

		/// <summary>Only allow those commands allowed in the current state.</summary>
		private void OnMenuPopup(object sender, EventArgs e)
		{
            // When busy, don't let any operations be called.
            if (session_.IsBusy || trayBusy_)
            {
                // While busy, every item except Reset is disabled, separators included.
                foreach (MenuItem item in trayIcon_.ContextMenu.MenuItems)
                {
                    // The exit button has a non-null tag.
                    if (item.Tag == null)
                    {
                        item.Enabled = false;
                    }
                }
            }
            else
            {
                // when not busy, let the session state drive what commands are allowed.
                foreach (MenuItem item in trayIcon_.ContextMenu.MenuItems)
                {
                    // Re-enables every item, since a previous busy popup may have left them
                    // disabled.
                    item.Enabled = true;
                }

                // now further refine what menu items are active.
                if (!session_.IsConfigured)
                {
                    // Can't do anything yet...
                    // So disable some of these
                    trayIcon_.ContextMenu.MenuItems[0].Enabled = false;
                    // These indexes follow the order items are added in the constructor: 0 Admin,
                    // 1 Reprint, 4 Software Updates, 5 Display Configuration. Inserting or
                    // reordering items shifts them. Reconfigure (2) and About stay enabled so an
                    // unconfigured lane can still be set up.
                    trayIcon_.ContextMenu.MenuItems[1].Enabled = false;
                    trayIcon_.ContextMenu.MenuItems[4].Enabled = false;
                    trayIcon_.ContextMenu.MenuItems[5].Enabled = false;
                }
			}
		}

		private void AboutHandler(object sender, EventArgs args)
		{
			// trayBusy_ makes OnMenuPopup disable the other commands until this call returns,
			// including when it throws.
			trayBusy_ = true;
            try
            {
                session_.DisplayAbout();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
		}

		private void AdminHandler(object sender, EventArgs args)
		{
			trayBusy_ = true;
            try
            {
                session_.DisplayAdminMenu();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
		}

        private void ReprintHandler(object sender, EventArgs args)
        {
			trayBusy_ = true;
            try
            {
                session_.ReprintReceipt();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
        }

        private void UpdateCheckHandler(object sender, EventArgs args)
        {
            trayBusy_ = true;
            try
            {
                session_.PerformSoftwareUpdate();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
        }

        private void ReconfigureHandler(object sender, EventArgs args)
        {
			trayBusy_ = true;
            try
            {
                session_.Reconfigure();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
        }

		private void DisplayConfigHandler(object sender, EventArgs args)
		{
			trayBusy_ = true;
            try
            {
                session_.DisplayConfig();
            }
            catch
            {
                // Don't worry about it, GUI thread running under user control.
            }
            finally
            {
                trayBusy_ = false;
            }
		}

		private void ExitHandler(object sender, EventArgs args)
		{
            // session_ cannot be null here, because the constructor rejects a null session, so
            // only CloseSession is reached.
            if (session_ == null)
            {
                Application.ExitThread();
            }
            else
            {
				session_.CloseSession();
            }
		}
		#endregion

		#region Private Data
		/// <summary>The session that owns this icon.</summary>
		private ISessionController session_;

        // Tray icon that deals with user input and events.
		private NotifyIcon trayIcon_ = new NotifyIcon();

		#endregion Private Data
		/// <summary>
		/// Read and written only on the UI thread, through menu handlers and the popup event, so it
		/// needs no locking.
		/// </summary>
		private bool trayBusy_;
	}
}
