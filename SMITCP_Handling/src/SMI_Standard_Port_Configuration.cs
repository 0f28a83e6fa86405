/*
 * Holds a standard port configuration with sequential one-byte packing, so it marshals as a
 * contiguous 10-byte block.
 */
using System.Runtime.InteropServices;

namespace SMITCP_Handling
{
    /// <summary>
    /// Standard port configuration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMI_Standard_Port_Configuration
    {
        public byte PortMode;
        public byte ValidationBackup;
        public byte IQBehavior;
        public byte PortCycleTime;
        /// <summary>
        /// With no padding, VendorID starts at byte offset 4 and DeviceID at offset 6.
        /// </summary>
        public ushort VendorID;
        public uint DeviceID;
    }
}
