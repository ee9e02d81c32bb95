/*
 * Drives the terminal's service-request conversation over a transport that subclasses choose. Each
 * step opens a fresh session from CreateXMLRequestSession, sends one IFSF service request as XML,
 * waits for the reply, and turns its OverallResult into a ServiceRequestResult or a return value.
 * Logon does two exchanges in order: a Login, then an Administration SetConfig that carries
 * GetConfigSettings. If the second exchange fails, it logs off again. GetPOSFileTimeStamp and
 * DownloadPOSFile each run Logon first and go on only when it returns OK. The shared
 * TerminalSessionState supplies the workstation and request IDs, the logon state that Logoff
 * reads, and the request bracket used by downloads.
 */
using System;

using Ixdara.Common.IFSF;
using Ixdara.Vault.Common;

using GardaZo.POD;
using GardaZo.POD.Logging;
using GardaZo.POD.Net.TCP;

using System.Collections.Generic;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    /// <summary>
    /// Subclasses supply the transport through CreateXMLRequestSession and may add configuration
    /// pairs through GetConfigSettings. Every exchange here is synchronous and blocks the caller
    /// until a reply, a timeout or an error.
    /// </summary>
    internal abstract class PAYwareLinkChannel : DisposableObject, IPAYwareLinkChannel, IXMLRequestSessionManager
    {
        // Public Methods (8) 

        public abstract IXMLRequestSession CreateXMLRequestSession();

        public PAYwareLinkChannel(TerminalSessionState state)
        {
            try
            {
                state_ = state; 
            }
            catch
            {
                HandleConstructorException();
                throw;
            }
        }
                    
        /// <summary>
        /// Nothing is released at this level. Both transports override this to free their own
        /// resources and call this base method last.
        /// </summary>
        protected override void OnDispose()
        {    
        }

        public ServiceRequestResult Logon()
        {
            // Starts pessimistic: any path that does not reach a matching Success reply leaves
            // LogonFailed, or a more specific code set below.
            ServiceRequestResult result = ServiceRequestResult.LogonFailed;

            try  
            {             
                // The login exchange gets its own session, which is disposed before the
                // configuration step opens another. If opening it throws, for example when the
                // transport cannot connect, control skips to the outer catch and the result is
                // ConnectionFailed.
                using (IXMLRequestSession session = CreateXMLRequestSession())
                {                
                    IFSFServiceRequest requestMessage = new IFSFServiceRequest("Login", state_.WorkstationID, state_.GenerateRequestID());
                    session.SendRequest(requestMessage.GetXmlString());

                    try
                    {
                        // A null string means no reply within 10 seconds. Exceptions from the
                        // session, such as comms or ping failures, land in the catch below as
                        // LogonFailed.
                        string responseString = session.WaitForResponse(TimeSpan.FromSeconds(10));
                        if (responseString != null)
                        {                        
                            IFSFServiceResponse responseMessage = IFSFMessage.Parse<IFSFServiceResponse>(responseString);
                            // A reply that does not answer this request (IsValidResponseTo false)
                            // counts as a failed logon; the code does not keep waiting for a
                            // matching one.
                            if (responseMessage.IsValidResponseTo(requestMessage))
                            {
                                // Only the exact strings "Success" and "Busy" get their own codes.
                                // Every other OverallResult, including null, falls to default and
                                // becomes LogonFailed.
                                switch (responseMessage.OverallResult)
                                {
                                    case "Success":
                                        logger_.LogDebug("Logon succeeded");
                                        result = ServiceRequestResult.OK;
                                        break;

                                    case "Busy":
                                        logger_.LogDebug("Logon failed: result was '{0}'", responseMessage.OverallResult);
                                        result = ServiceRequestResult.Busy;
                                        break;

                                    default:
                                        logger_.LogDebug("Logon failed: result was '{0}'", responseMessage.OverallResult);
                                        result = ServiceRequestResult.LogonFailed;
                                        break;
                                }
                            }
                            else
                            {
                                logger_.LogDebug("Logon failed: response did not match request");
                                result = ServiceRequestResult.LogonFailed;
                            }
                        }
                        else
                        {
                            result = ServiceRequestResult.LogonTimedOut;
                            logger_.LogError("Logon failed: logon timed out");
                        }
                    }
                    catch (Exception ex)
                    {
                        result = ServiceRequestResult.LogonFailed;
                        logger_.LogError("Logon failed: {0}", ex.Message);
                    }
                }

                // A second session is always opened here, but the configuration exchange inside it
                // runs only when the login above returned OK. Otherwise the session is disposed
                // unused and the login result is returned as it stands.
                using (IXMLRequestSession session = CreateXMLRequestSession())
                {
                    if (result == ServiceRequestResult.OK)                
                    {
                        IFSFServiceRequest requestMessage = new IFSFServiceRequest("Administration", state_.WorkstationID, state_.GenerateRequestID());
                        // The sub-request type and each setting travel as private data. A setting
                        // with key K is sent under the name "SetConfig K", so the base pair
                        // PWLJOURNAL=true becomes "SetConfig PWLJOURNAL" with value "true".
                        requestMessage.AddPrivateData("Param SubRequestType", "SetConfig");
                        foreach (KeyValuePair<string, string> setting in GetConfigSettings())
                        {
                            requestMessage.AddPrivateData("SetConfig " + setting.Key, setting.Value);
                        }

                        session.SendRequest(requestMessage.GetXmlString());

                        try
                        {
                            // Uses the same 10-second wait and result mapping as the login step,
                            // and overwrites result. So a successful login followed by a failed or
                            // timed-out SetConfig does not return OK.
                            string responseString = session.WaitForResponse(TimeSpan.FromSeconds(10));
                            if (responseString != null)
                            {
                                IFSFServiceResponse responseMessage = IFSFMessage.Parse<IFSFServiceResponse>(responseString);
                                if (responseMessage.IsValidResponseTo(requestMessage))
                                {
                                    switch (responseMessage.OverallResult)
                                    {
                                        case "Success":
                                            logger_.LogDebug("Set config succeeded");
                                            result = ServiceRequestResult.OK;
                                            break;

                                        case "Busy":
                                            logger_.LogDebug("Logon failed: result was '{0}'", responseMessage.OverallResult);
                                            result = ServiceRequestResult.Busy;
                                            break;

                                        default:
                                            logger_.LogDebug("Set config failed: result was '{0}'", responseMessage.OverallResult);
                                            result = ServiceRequestResult.LogonFailed;
                                            break;
                                    }
                                }
                                else
                                {
                                    logger_.LogDebug("Set config failed: response did not match request");
                                    result = ServiceRequestResult.LogonFailed;
                                }
                            }
                            else
                            {
                                result = ServiceRequestResult.LogonTimedOut;
                                logger_.LogError("Set config failed: set config timed out");
                            }
                        }
                        catch (Exception ex)
                        {
                            result = ServiceRequestResult.LogonFailed;
                            logger_.LogError("Set config failed: {0}", ex.Message);
                        }

                        // After a successful login but a failed configuration, an explicit logoff
                        // is attempted. Logoff sends it only when the shared state records
                        // LogonState as OK.
                        if (result != ServiceRequestResult.OK)
                        {
                            Logoff(true);
                        }
                    }
                }

            }
            catch( Exception ex )
            {
                // Reached when opening a session, or building or sending a request, throws outside
                // the inner catches. It is reported as ConnectionFailed however far the logon got.
                result = ServiceRequestResult.ConnectionFailed;
                logger_.LogError("Failed to log on to the terminal - {0}", ex.Message);
            }

            return result;
        }

        public void Logoff(bool explicitLogOff)
        {
            // A Logoff request is sent only when the shared LogonState is OK and explicitLogOff is
            // true. In every case LogonState is set to InProgress afterwards.
            if (state_.LogonState == ServiceRequestResult.OK)
            {
                if (explicitLogOff)
                {
                    try
                    {
                        // Connection errors are logged and swallowed by the outer catch, and reply
                        // errors by the inner one, so the exchange itself does not throw out of
                        // Logoff. The reply is checked only for "Success" and is not matched to
                        // the request.
                        using (IXMLRequestSession session = CreateXMLRequestSession())
                        {
                            IFSFServiceRequest requestMessage = new IFSFServiceRequest("Logoff", state_.WorkstationID, state_.GenerateRequestID());
                            session.SendRequest(requestMessage.GetXmlString());

                            try
                            {
                                string responseString = session.WaitForResponse(TimeSpan.FromSeconds(10));
                                if (responseString != null)
                                {
                                    IFSFServiceResponse responseMessage = IFSFMessage.Parse<IFSFServiceResponse>(responseString);
                                    if (responseMessage.OverallResult == "Success")
                                    {
                                        logger_.LogDebug("Logoff succeeded");
                                    }
                                    else
                                    {
                                        logger_.LogDebug("Logoff failed: result was '{0}'", responseMessage.OverallResult);
                                    }
                                }
                                else
                                {
                                    logger_.LogError("Failed to log off from the terminal - logoff timed out");
                                }
                            }
                            catch (Exception ex)
                            {
                                logger_.LogError("Failed to log off from the terminal - {0}", ex.Message);
                            }
                        }
                    }
                    catch
                    {
                        logger_.LogError("Failed to log off from the terminal - unable to connect");
                    }
                }
            }
            state_.LogonState = ServiceRequestResult.InProgress;
        }

        public IServiceRequestSession CreateRequestSession(FieldCollection request)
        {
            // No connection is opened here. The request data and shared state go to a
            // RequestSession, together with this channel as the IXMLRequestSessionManager it
            // implements.
            return new RequestSession(request, state_, this);
        }

        public DateTime GetPOSFileTimeStamp()
        {
            // Stays DateTime.MinValue whenever the time stamp cannot be obtained: logon not OK, a
            // timeout, a mismatched or unsuccessful reply, or any exception while parsing.
            DateTime result = DateTime.MinValue;
            try
            {
                // Each call performs a full Login and SetConfig first, on their own sessions,
                // before the time-stamp request.
                if( Logon() == ServiceRequestResult.OK )
                {
                    using (IXMLRequestSession session = CreateXMLRequestSession())
                    {
                        IFSFServiceRequest requestMessage = new IFSFServiceRequest("Administration", state_.WorkstationID, state_.GenerateRequestID());
                        requestMessage.AddPrivateData("Param SubRequestType", "PosFileTimeStamp");
                        session.SendRequest(requestMessage.GetXmlString());

                        // Allows only 3 seconds for this reply, against 10 for the logon steps.
                        string responseString = session.WaitForResponse(TimeSpan.FromSeconds(3));
                        if (responseString != null)
                        {
                            IFSFServiceResponse responseMessage = IFSFMessage.Parse<IFSFServiceResponse>(responseString);
                            if (responseMessage.IsValidResponseTo(requestMessage))
                            {
                                if (responseMessage.OverallResult == "Success")
                                {
                                    string timeStamp = responseMessage.PrivateData["Param PosFileTimeStamp"];

                                    // Fields are read by fixed position: year from characters 0-3,
                                    // month 5-6, day 8-9, hour 11-12, minute 14-15, second 17-18.
                                    // The characters at 4, 7, 10, 13 and 16 are skipped whatever
                                    // they are. A value shorter than 19 characters, or non-digits
                                    // in a field, makes Substring or int.Parse throw, and the
                                    // outer catch then leaves MinValue.
                                    int year = int.Parse(timeStamp.Substring(0, 4));
                                    int month = int.Parse(timeStamp.Substring(5, 2));
                                    int day = int.Parse(timeStamp.Substring(8, 2));
                                    int hours = int.Parse(timeStamp.Substring(11, 2));
                                    int mins = int.Parse(timeStamp.Substring(14, 2));
                                    int secs = int.Parse(timeStamp.Substring(17, 2));
                                    // Out-of-range parts, such as month 13 or second 60, make the
                                    // DateTime constructor throw, which likewise leaves MinValue.
                                    result = new DateTime(year, month, day, hours, mins, secs);
                                }
                                else
                                {
                                    logger_.LogWarning("Get POS file timestamp failed: result was '{0}'", responseMessage.OverallResult);
                                }
                            }
                            else
                            {
                                logger_.LogWarning("Unexpected response whilst receiving POS file time stamp");
                            }
                        }
                        else
                        {
                            logger_.LogWarning("Time out occurred receiving POS file time stamp");
                        }
                    }
                }
                else
                {
                    logger_.LogWarning("Unable to get POS file time stamp: Not logged on");
                }
            }
            catch (Exception ex)
            {
                logger_.LogError("Failed to get POS file time stamp - {0}", ex.Message);
            }
            return result;
        }

        public bool DownloadPOSFile()
        {
            // True only when the terminal answers this download request with Success within 60
            // seconds. Every failure, including a logon that is not OK, is logged and gives false.
            bool result = false;            

            try
            {
                if (Logon() == ServiceRequestResult.OK)
                {
                    // StartRequest is paired with EndRequest in the finally block, so the shared
                    // state leaves the request bracket even when the exchange throws.
                    state_.StartRequest();
                    try
                    {
                        using (IXMLRequestSession session = CreateXMLRequestSession())
                        {
                            IFSFServiceRequest requestMessage = new IFSFServiceRequest("Administration", state_.WorkstationID, state_.GenerateRequestID());
                            requestMessage.AddPrivateData("Param SubRequestType", "FileDownload");
                            // Terminal requires <Filename> to be set via this XML tag.
                            requestMessage.AddPrivateData("Param Filename","VaultAdapter.gzip");

                            session.SendRequest(requestMessage.GetXmlString());

                            // The longest wait in this class. On a TCP session the ping checks
                            // inside WaitForResponse still apply for the whole 60 seconds.
                            string responseString = session.WaitForResponse(TimeSpan.FromSeconds(60));
                            if (responseString != null)
                            {
                                IFSFServiceResponse responseMessage = IFSFMessage.Parse<IFSFServiceResponse>(responseString);
                                if (responseMessage.IsValidResponseTo(requestMessage))
                                {
                                    if (responseMessage.OverallResult == "Success")
                                    {
                                        result = true;
                                    }
                                    else
                                    {
                                        logger_.LogWarning("Download POS file failed: result was '{0}'", responseMessage.OverallResult);
                                    }
                                }
                                else
                                {
                                    logger_.LogWarning("Unexpected response to download request");
                                }
                            }
                            else
                            {
                                logger_.LogWarning("Time out during download request");
                            }
                        }
                    }
                    finally
                    {
                        state_.EndRequest();
                    }
                }
                else
                {
                    logger_.LogWarning("Unable to download POS file: Not logged on");
                }
            }
            catch (Exception ex)
            {
                logger_.LogError("POS File download failed: {0}", ex.Message);
            }

            return result;
        }

        // Protected Methods (2) 

        protected virtual Dictionary<string, string> GetConfigSettings()
        {
            // Settings that are used by the adapter, as if they came from iPP
            return new Dictionary<string, string> { { "PWLJOURNAL", "true" } };
        }

        // Private Methods (1) 

        private string BuildLogonRequest(string workStationID, string requestID)
        {
            string message = @"<ServiceRequest RequestType='Login' WorkstationID='{0}' RequestID='{1}'/>";
            return string.Format(message, workStationID, requestID);
        }

        // Fields (2) 

        // Logging
        private static ClassLogger logger_ = new ClassLogger();

        /// <summary>
        /// Shared with subclasses, which read the lane's channel configuration from it and pass it
        /// on to their device-request objects.
        /// </summary>
        protected TerminalSessionState state_;
    }
}
