using System.Runtime.InteropServices;
using SMITCP_Handling;
using Xunit;

namespace AP_Tool.Tests
{
    public class SMITypesTests
    {
        [Fact]
        public void PortConfigurationIsPackedToTenBytes()
        {
            SMI_Standard_Port_Configuration config = new SMI_Standard_Port_Configuration { PortMode = 1, PortCycleTime = 2, VendorID = 0x0304, DeviceID = 0x05060708 };
            byte[] data = new byte[Marshal.SizeOf<SMI_Standard_Port_Configuration>()];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            Marshal.StructureToPtr(config, handle.AddrOfPinnedObject(), false);
            handle.Free();

            Assert.Equal(new byte[] { 1, 0, 0, 2, 0x04, 0x03, 0x08, 0x07, 0x06, 0x05 }, data);
            Assert.Equal(0x8000 | (int)SMI_Service_Code.SMI_FUNC_READ_REQ, (int)SMI_Service_Code.SMI_FUNC_READ_RES);
        }
    }
}
