/*
 * Base exception carrying an IPCCode and optional debug text alongside the message.
 */
using System;
using System.Collections.Generic;

using IDDA_Data = Autodesk.Civil.IDDA.Data;

namespace Autodesk.Civil.IDDA.Client
{
    public class IPCException : Exception
    {
        public IDDA_Data.IPCCode ErrorCode { get; }
        public string DebugInfo { get; }
        /// <summary>
        /// Builds a new dictionary on every read, with ErrorCode under retCode and Message under
        /// retErrorString, so edits to it are not kept.
        /// </summary>
        public Dictionary<string, object> ReturnData
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "retCode", ErrorCode },
                    { "retErrorString", Message }
                };
            }
        }

        public IPCException(IDDA_Data.IPCCode errorCode, string message = null, string debugInfo = null) : base(message)
        {
            ErrorCode = errorCode;
            DebugInfo = debugInfo;
        }
    }
}
