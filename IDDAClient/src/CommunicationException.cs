/*
 * Wraps a client communication failure in an IPCException carrying no debug info.
 */
using System;

namespace Autodesk.Civil.IDDA.Client
{
    public class CommunicationException : IPCException
    {
        public CommunicationException(Data.IPCCode retCode, String message) : base(retCode, message, null)
        {
        }
    }
}
