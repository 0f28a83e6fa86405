using System;

namespace AP_Tool.ObjectModels
{
    /// <summary>
    /// One module of an AP system, as the scan reads it.
    /// </summary>
    public class APModule
    {
        public int APIndex { get; set; }

        public int ModuleCode { get; set; }

        public string Type { get; set; }

        public string ProductKey { get; set; }

        public string SerialNumber { get; set; }

        public byte HWVersion { get; set; }

        public string FWVersion { get; set; }

        /// <summary>
        /// An IO-Link component (parameter 20123 present); its firmware is image code 130.
        /// </summary>
        public bool Simulated { get; set; }

        /// <summary>
        /// The row under the scan's header: ID, Code, Type, ProductKey, SN, HW, FW.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0,3} | {1,5} | {2,-33} | {3,-12} | {4,12} | {5,3} | {6,-35}", APIndex, ModuleCode, Type, ProductKey, SerialNumber, HWVersion, FWVersion);
        }
    }
}
