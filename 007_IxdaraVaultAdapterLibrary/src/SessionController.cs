/*
 * Runs one adapter session from start to finish: it checks the setup, opens a POS session and,
 * when setup succeeded, a terminal session, then loops forwarding POS requests to the terminal and
 * turning each service result into a standard POS response. initResult_ decides the path. Anything
 * other than OK makes requests get the init-failure response instead of reaching the terminal. The
 * public actions behind ISessionController share state with that loop. They set closing_ to stop
 * it, leave DisplayAdminMenu and ReprintReceipt requests in adminRequest_ for it to pick up, and
 * take terminalSessionMutex_ before they replace or use terminalSession_. Execute must be the
 * method that drives the session, because only it creates and disposes the two sessions.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GardaZo.POD;
using GardaZo.POD.Logging;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;

namespace Ixdara.Vault.AdapterLibrary
{
	internal class SessionController : DisposableObject, ISessionController
	{
		private static ClassLogger logger_ = new ClassLogger();

		private AdapterArguments arguments_;

		/// <summary>
		/// Starts as OK. The constructor sets InitError on a config error, and Execute, Reconfigure
		/// and the terminal-session creation catch blocks also overwrite it. IsConfigured and
		/// InternalProcessRequest read it.
		/// </summary>
		private AdapterInitResult initResult_ = AdapterInitResult.OK;

		private VaultPOSSession posSession_;

		private VaultTerminalSession terminalSession_;

		/// <summary>
		/// Ends the main loop and the terminal wait loops. CloseSession, FixCorruptFiles,
		/// PerformSoftwareUpdate and Reconfigure set it, and nothing sets it back to false.
		/// </summary>
		private bool closing_ = false;

		/// <summary>
		/// Holds at most one pending admin request. A later DisplayAdminMenu or ReprintReceipt call
		/// before the loop consumes it replaces the earlier one.
		/// </summary>
		private FieldCollection adminRequest_ = null;

		/// <summary>
		/// Set only by CloseSession, so a close from the GUI skips the terminal logoff in Execute's
		/// cleanup.
		/// </summary>
		private bool ignoreLogoff_ = false;

		/// <summary>
		/// Guards every use and replacement of terminalSession_. Request handling waits up to 1 s
		/// for it, and the tray actions use a zero timeout, so they do nothing while a request
		/// holds it.
		/// </summary>
		private object terminalSessionMutex_ = new object();

		public string SessionIdentifier
		{
			get
			{
				return arguments_.SessionIdentifier;
			}
		}

		[DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

		/// <summary>
		/// A config error is recorded as InitError rather than thrown. Execute then skips
		/// Reconfigure and never creates a terminal session.
		/// </summary>
		public SessionController(AdapterArguments arguments, bool configError)
		{
			try
			{
				arguments_ = arguments;
				if (configError)
				{
					initResult_ = AdapterInitResult.InitError;
				}
			}
			catch (Exception innerException)
			{
				logger_.LogError("Failed to create controller - {0}", innerException);
				initResult_ = AdapterInitResult.InitError;
			}
		}

		protected override void OnDispose()
		{
		}

		public void Execute()
		{
			logger_.LogDebug("Entering session controller");
			// Only an OK result is passed on to Reconfigure, so earlier failures keep their value.
			if (initResult_ == AdapterInitResult.OK)
			{
				initResult_ = VaultTerminalSession.Reconfigure(arguments_);
			}
			// A restart request goes to the POS and the method returns before any tray icon or
			// session is created.
			if (initResult_ == AdapterInitResult.RestartRequired)
			{
				VaultPOSSession.SendRestart(arguments_);
				logger_.LogDebug("Leaving session controller");
				return;
			}
			using (TrayUserInterface trayUserInterface = new TrayUserInterface(this))
			{
				try
				{
					posSession_ = new VaultPOSSession(arguments_, initResult_);
					logger_.LogDebug("Created POS session");
					// The terminal session is created only after a successful init. A socket
					// failure becomes SocketError and any other failure becomes InitError, and
					// both leave terminalSession_ null.
					if (initResult_ == AdapterInitResult.OK)
					{
						try
						{
							terminalSession_ = new VaultTerminalSession(arguments_);
							logger_.LogDebug("Created terminal session");
						}
						catch (SocketException ex)
						{
							logger_.LogSevere("Failed to create terminal session - {0}", ex);
							terminalSession_ = null;
							initResult_ = AdapterInitResult.SocketError;
						}
						catch (Exception ex2)
						{
							logger_.LogSevere("Failed to create terminal session - {0}", ex2);
							terminalSession_ = null;
							initResult_ = AdapterInitResult.InitError;
						}
					}
					// For InitError the config files are checked under the lock. If
					// CheckConfigFiles returns true, closing_ is set and the main loop body never
					// runs.
					if (initResult_ == AdapterInitResult.InitError)
					{
						lock (terminalSessionMutex_)
						{
							FixCorruptFiles(arguments_);
						}
					}
					else if (initResult_ == AdapterInitResult.SocketError)
					{
						lock (terminalSessionMutex_)
						{
							using (ConsoleUserInterface consoleUserInterface = new ConsoleUserInterface())
							{
								consoleUserInterface.ExecuteAction(new UI.DialogActions.AcknowledgementAction("There was a problem initialising the required network connections. Please contact technical support.", TimeSpan.FromSeconds(5.0)));
							}
						}
					}
					// The returned response is not used here. This call only shows the balloon tip
					// for a failed init.
					if (!closing_)
					{
						ProcessInitResult(trayUserInterface);
					}
					logger_.LogDebug("Entering main loop");
					// Each pass waits up to 0.25 s for a POS request. An admin request is handled
					// only on a pass where no POS request arrived, so POS traffic takes priority
					// over tray actions.
					while (posSession_.Active && !closing_)
					{
						FieldCollection nextRequest = posSession_.GetNextRequest(TimeSpan.FromSeconds(0.25));
						if (nextRequest != null)
						{
							InternalProcessRequest(trayUserInterface, nextRequest);
						}
						else if (adminRequest_ != null)
						{
							InternalProcessAdminRequest(trayUserInterface, adminRequest_);
							adminRequest_ = null;
						}
					}
				}
				catch (Exception ex3)
				{
					logger_.LogError("Exception detected in Session Controller loop - {0}", ex3);
				}
				finally
				{
					if (terminalSession_ != null)
					{
						// Logoff runs only when the POS closed in an orderly way and the GUI did
						// not request the close. Any logoff exception is swallowed so that
						// disposal still runs.
						if (!ignoreLogoff_ && posSession_.OrderlySessionClose)
						{
							try
							{
								terminalSession_.LogOff(true);
							}
							catch
							{
							}
						}
						try
						{
							terminalSession_.Dispose();
							terminalSession_ = null;
						}
						catch
						{
							logger_.LogWarning("Failed to dispose terminal Session");
						}
					}
					try
					{
						if (posSession_ != null)
						{
							posSession_.Dispose();
							posSession_ = null;
						}
					}
					catch
					{
						logger_.LogWarning("Failed to dispose POS Session");
					}
				}
			}
			logger_.LogDebug("Leaving session controller");
		}

        private void FixCorruptFiles(AdapterArguments arguments)
		{
            // When CheckConfigFiles returns true, the session is marked closing and Execute's main
            // loop ends.
            if (VaultTerminalSession.CheckConfigFiles(arguments))
			{
				closing_ = true;
			}
		}

		/// <summary>
		/// Shows a tray balloon for the four failure results and returns the matching POS response.
		/// Any other result, such as OK or RestartRequired, shows nothing and returns null.
		/// </summary>
		private FieldCollection ProcessInitResult(TrayUserInterface trayUI)
		{
			FieldCollection result = null;
			switch (initResult_)
			{
			case AdapterInitResult.ConfigAuthError:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Vault Adapter configured failed. Right-click the tray icon to re-configure.", ToolTipIcon.Error);
				result = StandardResponse.NotConfigured;
				break;
			case AdapterInitResult.NotConfigured:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Vault Adapter is not configured. Right-click the tray icon to perform configuration.", ToolTipIcon.Error);
				result = StandardResponse.NotConfigured;
				break;
			case AdapterInitResult.InitError:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Internal Vault data files have been corrupted. Please contact technical support to resolve.", ToolTipIcon.Error);
				result = StandardResponse.GetSystemErrorResponse("Internal Vault data files have been corrupted");
				break;
			case AdapterInitResult.SocketError:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Unable to initialise one or more network connections. Please contact technical support to resolve.", ToolTipIcon.Error);
				result = StandardResponse.GetSystemErrorResponse("Network connections could not be initialised");
				break;
			}
			return result;
		}

		private void InternalProcessRequest(TrayUserInterface trayUI, FieldCollection request)
		{
			// With a failed init, the request skips the terminal and is answered from
			// ProcessInitResult further down.
			if (initResult_ == AdapterInitResult.OK)
			{
				// If the lock is still held after 1 s, for example by a tray action, the POS gets
				// Busy instead of waiting.
				if (Monitor.TryEnter(terminalSessionMutex_, TimeSpan.FromSeconds(1.0)))
				{
					try
					{
						bool flag = false;
						// A software update from the tray may have ended the terminal session
						// while this request was being read.
						if (terminalSession_ == null)
						{
							posSession_.SendResponse(request, StandardResponse.Busy);
						}
						else if (PreRequestChecks(request))
						{
							// flag is set to true before each attempt. The LogonRequired case and
							// a Retry on busy clear it, and each cleared flag opens a fresh
							// request session.
							while (!flag)
							{
								flag = true;
								using (IServiceRequestSession serviceRequestSession = terminalSession_.CreateRequestSession(request))
								{
									// The wait polls in 0.25 s slices and tests the POS connection
									// between them. For example, a reply that arrives 0.9 s in is
									// seen on the fourth wait, after three connection tests.
									while (posSession_.Active && !closing_ && !serviceRequestSession.WaitForResponse(TimeSpan.FromSeconds(0.25)))
									{
										posSession_.TestConnection();
									}
									// If the POS went inactive during the wait, no response is
									// sent, but the balloon tip for the result is still shown
									// below.
									if (posSession_.Active)
									{
										logger_.LogDebug("*** SERVICE RESULT IS {0} ***", serviceRequestSession.Result);
										switch (serviceRequestSession.Result)
										{
										case ServiceRequestResult.OK:
											if (serviceRequestSession.Response != null)
											{
												string field = serviceRequestSession.Response.GetField<string>("Result");
												// A request marked Repeat whose result is still
												// Unknown gets an acknowledgement dialog first. The
												// terminal response is still forwarded afterwards.
												if (request.HasField("Repeat") && field.Equals(TransactionResult.Unknown.ToString()))
												{
													terminalSession_.Console.ExecuteAction(new UI.DialogActions.AcknowledgementAction("Unable to determine whether the transaction succeeded. Please contact the bank to confirm customer's payment."));
												}
												posSession_.SendResponse(request, serviceRequestSession.Response);
											}
											else
											{
												posSession_.SendResponse(request, StandardResponse.UnknownResult);
											}
											if (terminalSession_.Console.ForegroundWindowFailureDetected)
											{
												trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Unable to display the Vault window. Please contact technical support. The POS Application may not be allowing the Vault Adapter to bring it's window to the foreground.", ToolTipIcon.Error);
											}
											break;
										case ServiceRequestResult.InProgress:
										// These results force a logoff so the next request starts
										// a new terminal logon, and the POS is told the outcome is
										// unknown.
										case ServiceRequestResult.PingTimeout:
										case ServiceRequestResult.ConnectionDropped:
											logger_.LogWarning("Forcing logoff - unusual state detected ({0})", serviceRequestSession.Result);
											terminalSession_.LogOff(false);
											posSession_.SendResponse(request, StandardResponse.UnknownResult);
											break;
										case ServiceRequestResult.ConnectionFailed:
											logger_.LogWarning("Forcing logoff - unusual state detected ({0})", serviceRequestSession.Result);
											terminalSession_.LogOff(false);
											posSession_.SendResponse(request, StandardResponse.NoConnection);
											break;
										case ServiceRequestResult.LogonFailed:
										case ServiceRequestResult.LogonTimedOut:
											logger_.LogDebug("Transaction Result = {0}", serviceRequestSession.Result);
											posSession_.SendResponse(request, StandardResponse.LogonFailure);
											break;
                                        // Logs off and clears flag, so the same request is sent
                                        // again through a new request session. No response goes to
                                        // the POS for this attempt.
                                        case ServiceRequestResult.LogonRequired:
                                            {
                                                terminalSession_.LogOff(false);
                                                flag = false;
                                                break;
                                            }
										case ServiceRequestResult.Busy:
										case ServiceRequestResult.DeviceNotReady:
											logger_.LogDebug("Attempting to recover from busy response");
											{
												UI.DialogActions.BooleanChoiceAction booleanChoiceAction = new UI.DialogActions.BooleanChoiceAction("The terminal is currently busy.", "Retry", "Cancel");
												booleanChoiceAction.Timeout = TimeSpan.FromSeconds(10.0);
												terminalSession_.Console.ExecuteAction(booleanChoiceAction);
												// Choice 2 returns Busy to the POS. Any other choice
												// shows a short waiting message and resends the
												// request on the next pass of the retry loop.
												if (booleanChoiceAction.Choice == 2)
												{
													posSession_.SendResponse(request, StandardResponse.Busy);
												}
												else
												{
													flag = false;
													logger_.LogDebug("Retrying busy transaction");
													terminalSession_.Console.ExecuteAction(new UI.DialogActions.DisplayOutputAction("Waiting for terminal...", TimeSpan.FromSeconds(0.5), true));
												}
												break;
											}
										case ServiceRequestResult.PrinterNotReady:
											posSession_.SendResponse(request, StandardResponse.PrinterNotReady);
											break;
										case ServiceRequestResult.UnrecoverableParseError:
											posSession_.SendResponse(request, StandardResponse.UnrecoverableParseError);
											break;
										// Any result without a case here reaches the POS as a
										// system error carrying the result's name.
										default:
											posSession_.SendResponse(request, StandardResponse.GetSystemErrorResponse(serviceRequestSession.Result.ToString()));
											break;
										}
									}
									DisplayBalloonTip(trayUI, serviceRequestSession);
								}
							}
						}
					}
					finally
					{
						// The console is hidden on every exit path, including exceptions, before
						// the lock is released. The null check covers a session that a software
						// update has removed.
						if (terminalSession_ != null)
						{
							terminalSession_.Console.HideConsole();
						}
						Monitor.Exit(terminalSessionMutex_);
					}
				}
				else
				{
					posSession_.SendResponse(request, StandardResponse.Busy);
				}
				return;
			}
			// When the init failed, the init-failure response is sent. For results where
			// ProcessInitResult returns null, no response is sent.
			FieldCollection fieldCollection = ProcessInitResult(trayUI);
			if (fieldCollection != null)
			{
				posSession_.SendResponse(request, fieldCollection);
			}
		}

		/// <summary>
		/// Returns true for every request, so the request always goes to the terminal once a
		/// session exists.
		/// </summary>
		private bool PreRequestChecks(FieldCollection request)
		{
			bool result = true;
			return result;
		}

		private void InternalProcessAdminRequest(TrayUserInterface trayUI, FieldCollection request)
		{
			// If the lock is not free within 1 s, the admin request is dropped, because Execute
			// clears adminRequest_ after this returns either way.
			if (!Monitor.TryEnter(terminalSessionMutex_, TimeSpan.FromSeconds(1.0)))
			{
				return;
			}
			try
			{
				if (terminalSession_ != null)
				{
					try
					{
						using (IServiceRequestSession serviceRequestSession = terminalSession_.CreateRequestSession(request))
						{
							// While the admin action runs, each pass waits 0.25 s for the terminal
							// and then polls the POS for 0.1 s. Any POS request that arrives is
							// answered Busy, so POS requests are refused for roughly 0.35 s per
							// pass until the action ends.
							while (posSession_.Active && !closing_ && !serviceRequestSession.WaitForResponse(TimeSpan.FromSeconds(0.25)))
							{
								FieldCollection nextRequest = posSession_.GetNextRequest(TimeSpan.FromSeconds(0.1));
								if (nextRequest != null)
								{
									posSession_.SendResponse(nextRequest, StandardResponse.Busy);
								}
								posSession_.TestConnection();
							}
							DisplayBalloonTip(trayUI, serviceRequestSession);
						}
					}
					finally
					{
						terminalSession_.Console.HideConsole();
					}
				}
			}
			finally
			{
				Monitor.Exit(terminalSessionMutex_);
			}
		}

		/// <summary>
		/// Shows a tray balloon only for the failure results listed below. OK and every other
		/// result show nothing.
		/// </summary>
		private void DisplayBalloonTip(TrayUserInterface trayUI, IServiceRequestSession transaction)
		{
			switch (transaction.Result)
			{
			case ServiceRequestResult.ConnectionFailed:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "Unable to connect to the Terminal. Please ensure the terminal is powered on and connected to the LAN or the PC. You may also need to re-configure the Vault Adapter if the terminal settings have been changed.", ToolTipIcon.Error);
				break;
			case ServiceRequestResult.ConnectionDropped:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "The connection to the terminal was interrupted. Please ensure the terminal is powered on and connected to the LAN or the PC.", ToolTipIcon.Error);
				break;
			case ServiceRequestResult.LogonTimedOut:
			case ServiceRequestResult.PingTimeout:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "The terminal has become unresponsive. Please ensure the terminal is powered on and connected to the LAN or the PC. If that does not work then switching the terminal off and on may resolve the issue.", ToolTipIcon.Error);
				break;
			case ServiceRequestResult.LogonFailed:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "The terminal refused to allow the POS to sign on. Please check that the POS has been configured correctly.", ToolTipIcon.Error);
				break;
			case ServiceRequestResult.UnspecifiedFailure:
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), "A system error was detected. Please contact technical support.", ToolTipIcon.Error);
				break;
			case ServiceRequestResult.PrinterNotReady:
				logger_.LogError("Printer not ready");
				// Reads CurrentConfiguration from the live terminal session to build a message
				// that matches the printer setup.
				trayUI.ShowBalloonTip(TimeSpan.FromSeconds(5.0), GetPrinterNotReadyMessage(arguments_, terminalSession_.CurrentConfiguration), ToolTipIcon.Error);
				break;
			}
		}

		/// <summary>
		/// Starts with a generic message. A POS printer config replaces it with a POS-specific
		/// text. A serial printer config builds a printer and asks its status, and an Online status
		/// keeps the generic text. Any other printer type also keeps the generic text.
		/// </summary>
		private string GetPrinterNotReadyMessage(AdapterArguments arguments, LaneConfiguration config)
		{
			string text = "The receipt printer is not ready. Please check the printer and the configuration settings for the printer.";
			if (config.Printer is POSPrinterConfiguration)
			{
				text = "The system has been configured to perform POS controlled receipt printing but the POS is not accepting print requests. Please check the POS configuration or re-configure the printer settings.";
			}
			else if (config.Printer is SerialPrinterConfiguration)
			{
				IPrinter printer = AdapterLibrary.AdapterPrinter.Printer.CreatePrinter(config.Printer, arguments);
				if (printer.PrinterStatus != PrinterStatus.Online)
				{
					switch (printer.PrinterStatus)
					{
					case PrinterStatus.ConfigError:
						text = "Unable to communicate with the printer, the printer configuration may be incorrect.";
						break;
					case PrinterStatus.CoverOpen:
						text = "Please close the printer cover.";
						break;
					case PrinterStatus.NoPaper:
						text = "Please load some paper into the printer.";
						break;
					case PrinterStatus.Offline:
						text = "The printer is offline please check that the printer has paper, the covers are closed, and all cables are connected.";
						break;
					case PrinterStatus.POSNotConfigured:
						text = "POS printing has been enabled but the POS is not configured to accept print requests.";
						break;
					case PrinterStatus.NotConnected:
						text = "Please ensure that the printer cable is properly connected and the printer is turned on.";
						break;
					default:
						text = "The printer is not ready. Please re-configure and try again.";
						break;
					}
				}
			}
			return text;
		}

		public void CloseSession()
		{
			logger_.LogDebug("Received close request from GUI");
			// Setting both flags ends the main loop and makes cleanup dispose the terminal session
			// without logging off.
			closing_ = true;
			ignoreLogoff_ = true;
		}

		public void Logon()
		{
		}

		public void UploadTransactions()
		{
		}

		/// <summary>
		/// Only queues the request. Execute's loop sends it when a 0.25 s poll returns no POS
		/// request.
		/// </summary>
		public void DisplayAdminMenu()
		{
			FieldCollection fieldCollection = new FieldCollection();
			fieldCollection.SetField("TxType", "DisplayAdminMenuTransaction");
			fieldCollection.SetField("TxID", Guid.NewGuid().ToString());
			// Overwrites any admin request the loop has not yet picked up.
			adminRequest_ = fieldCollection;
		}

		public void ReprintReceipt()
		{
			FieldCollection fieldCollection = new FieldCollection();
			fieldCollection.SetField("TxType", "ReprintReceiptTransaction");
			fieldCollection.SetField("TxID", Guid.NewGuid().ToString());
			adminRequest_ = fieldCollection;
		}

		public void PerformSoftwareUpdate()
		{
			// With a zero timeout the update is skipped entirely if a request or another action
			// holds the lock.
			if (!Monitor.TryEnter(terminalSessionMutex_, TimeSpan.Zero))
			{
				return;
			}
			try
			{
				if (terminalSession_ != null)
				{
					terminalSession_.Dispose();
				}
                // When an update is found, the session is left null and the controller closes.
                // Otherwise a new terminal session replaces the disposed one.
                if (VaultTerminalSession.CheckForUpdates(arguments_))
				{
					terminalSession_ = null;
					closing_ = true;
				}
				else
				{
					terminalSession_ = new VaultTerminalSession(arguments_);
				}
			}
			finally
			{
				Monitor.Exit(terminalSessionMutex_);
			}
		}

        public void Reconfigure()
        {
            if (!Monitor.TryEnter(terminalSessionMutex_, TimeSpan.Zero))
            {
                return;
            }
            try
            {
                // This call passes true, unlike the one in Execute. Only an OK result replaces the
                // terminal session and sets initResult_ to OK, which lets later requests reach the
                // terminal.
                AdapterInitResult result = VaultTerminalSession.Reconfigure(arguments_, true);
                switch (result)
                {
                    case AdapterInitResult.OK:
                        if (terminalSession_ != null)
                        {
                            terminalSession_.Dispose();
                            terminalSession_ = null;
                        }
                        terminalSession_ = new VaultTerminalSession(arguments_);
                        initResult_ = result;
                        break;
                    case AdapterInitResult.ConfigAuthError:
                    // These results, and any result not listed, leave both the session and
                    // initResult_ as they were.
                    case AdapterInitResult.NotConfigured:
                        break;
                    case AdapterInitResult.RestartRequired:
                        // RestartRequired ends the main loop but does not send a restart to the
                        // POS here.
                        initResult_ = AdapterInitResult.RestartRequired;
                        closing_ = true;
                        break;
                }
            }
            finally
            {
                Monitor.Exit(terminalSessionMutex_);
            }
        }

		public void DisplayConfig()
		{
			if (!Monitor.TryEnter(terminalSessionMutex_, TimeSpan.Zero))
			{
				return;
			}
			try
			{
				if (terminalSession_ != null)
				{
					// The config form is shown only when a terminal session exists. The small form
					// is used when the current configuration asks for a small window.
					if (terminalSession_.CurrentConfiguration != null && terminalSession_.CurrentConfiguration.SmallWindow)
					{
						AdapterLibrary.UI.SmallForms.ConfigForm.Execute(terminalSession_.CurrentConfiguration);
					}
					else
					{
						AdapterLibrary.UI.StandardForms.ConfigForm.Execute(terminalSession_.CurrentConfiguration);
					}
				}
			}
			finally
			{
				Monitor.Exit(terminalSessionMutex_);
			}
		}

		public void DisplayAbout()
		{
			if (!Monitor.TryEnter(terminalSessionMutex_, TimeSpan.Zero))
			{
				return;
			}
			try
			{
				// When there is no session or configuration, the standard about box is used.
				if (terminalSession_ != null && terminalSession_.CurrentConfiguration != null && terminalSession_.CurrentConfiguration.SmallWindow)
				{
					AdapterLibrary.UI.SmallForms.AboutBox.Execute();
				}
				else
				{
					AdapterLibrary.UI.StandardForms.AboutBox.Execute();
				}
			}
			finally
			{
				Monitor.Exit(terminalSessionMutex_);
			}
		}

		public bool IsConfigured
		{
			get
			{
				// Only an OK init or a successful Reconfigure counts as configured.
				return initResult_ == AdapterInitResult.OK;
			}
		}

		public bool IsBusy
		{
			get
			{
				// Probes the lock without waiting. Monitor locks are re-entrant, so a call from
				// the thread that already holds the lock returns false.
				if (Monitor.TryEnter(terminalSessionMutex_, TimeSpan.Zero))
				{
					Monitor.Exit(terminalSessionMutex_);
					return false;
				}
				return true;
			}
		}
	}
}
