/*
 * Performs process start-up. Creating an instance routes managed diagnostics to the native library
 * and starts syncing unit strings to it. It also records version, bitness and OS metadata for
 * crash uploads and starts the resource monitor.
 */
using Perception.Common.Diagnostics;
using Perception.Core.TechnicalUnits;
using System;

namespace Perception.Helpers
{
    class ProcessInit
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so diagnostics are routed before any
        /// step below.
        /// </summary>
        private ErrorCallbackHelper m_ErrorLogger = new ErrorCallbackHelper();
        private NativeUnitStringsHelper _unitsHelper;

        public ProcessInit()
        {
            _unitsHelper = new NativeUnitStringsHelper(UnitStrings.Instance);
            CloudHelper.AddMetaData("Version", System.Windows.Forms.Application.ProductVersion);

            // An 8-byte pointer means a 64-bit process.
            if (IntPtr.Size == 8)
            {
                CloudHelper.AddMetaData("ProcessType", "x64");
            }
            else
            {
                CloudHelper.AddMetaData("ProcessType", "x86");
            }

            CloudHelper.AddMetaData("OS", System.Environment.OSVersion.ToString());

            ResourceMonitor.Start();
        }
    }
}
