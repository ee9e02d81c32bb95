/*
 * Declares the service-request layer. A disposable channel builds a request session from a
 * FieldCollection of request fields, and can log off. Each session can be waited on with a timeout
 * or aborted, and then exposes its response fields and a ServiceRequestResult.
 * ServiceRequestResult lists the outcomes, from InProgress and OK through connection, logon,
 * printer and device failures.
 */
#region Using Directives
using System;

using GardaZo.POD.Logging;

using Ixdara.Vault.Common;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //==============================================================================
    internal enum ServiceRequestResult
    {
        InProgress,
        OK,
        PingTimeout,
        ConnectionFailed,
        ConnectionDropped,
        LogonTimedOut,
        LogonFailed,
        PrinterNotReady,
        UnspecifiedFailure,
        SystemError,
        UnrecoverableParseError,
        DeviceNotReady,
        Busy,
        LogonRequired
    }

    internal interface IServiceRequestSession : IDisposable
    {
        bool WaitForResponse(TimeSpan timeout);

        void Abort();

        FieldCollection Response { get; }

        ServiceRequestResult Result { get; }
    }

    internal interface IPAYwareLinkChannel : IDisposable
    {
        IServiceRequestSession CreateRequestSession(FieldCollection request);

        void Logoff(bool explicitLogOff);
    }
    //==============================================================================
}
