using System.IO;
using AP_Tool.Helper;
using libFFWP.Image;
using Xunit;

namespace AP_Tool.Tests
{
    /// <summary>
    /// The rules that the tool's firmware jobs rest on.
    /// </summary>
    public class FirmwareRulesTests
    {
        [Fact]
        public void ImageChoiceFromAnFFWPFile()
        {
            string folder = Directory.CreateTempSubdirectory("ap_tool_ffwp").FullName;
            ClientTests.WriteFFWP(Path.Combine(folder, "a.ffwp"), (8230, 1, "v1"), (8230, 2, "v2"), (130, 1, "v3"));
            ClientTests.WriteFFWP(Path.Combine(folder, "b.ffwp"), (8205, 1, "v4"));
            File.WriteAllText(Path.Combine(folder, "c.ffwp"), "no package");
            FFWPHandling handle = new FFWPHandling();

            Assert.True(handle.parseFFWP(Path.Combine(folder, "a.ffwp")));
            Assert.Equal(6u + 3 * 46 + 3000, handle.GetImage(8230, 2).pImageMeta.iImageOffset);
            Assert.Equal(6u + 3 * 46 + 6000, handle.GetImage(130, 1).pImageMeta.iImageOffset);
            Assert.Null(handle.GetImage(8230, 3));
            Assert.Null(handle.GetImage(8205, 1));

            Assert.True(handle.parseFFWP(Path.Combine(folder, "b.ffwp")));
            Assert.NotNull(handle.GetImage(8205, 1));
            Assert.Null(handle.GetImage(8230, 1));
            Assert.False(handle.parseFFWP(Path.Combine(folder, "c.ffwp")));
            Assert.Null(handle.GetImage(8205, 1));
        }

        [Fact]
        public void FirmwareFileLookup()
        {
            string folder = Directory.CreateTempSubdirectory("ap_tool_lookup").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            foreach (string name in new[] { "CPX-AP-I-4DI4DO-M12-5P-v1.ffwp", "sub/CPX-AP-I-4DI4DO-M12-5P-v2.ffwp", "CPX-AP-I-4DI4DO-M12-5P-v3.bin", "sub/CPX-AP-x-GD-v1.ffwp" })
                File.WriteAllText(Path.Combine(folder, name), "");

            Assert.Equal(new[] { Path.Combine(folder, "CPX-AP-I-4DI4DO-M12-5P-v1.ffwp"), Path.Combine(folder, "sub/CPX-AP-I-4DI4DO-M12-5P-v2.ffwp") },
                APHelpers.GetFirmwareFiles(8230, "CPX-AP-I-4DI4DO-M12-5P", folder));
            Assert.Equal(new[] { Path.Combine(folder, "sub/CPX-AP-x-GD-v1.ffwp") }, APHelpers.GetFirmwareFiles(130, "VAEM-AP-GD", folder));
            Assert.Null(APHelpers.GetFirmwareFiles(8321, "CPX-AP-I-PN-M12", folder));
        }

        [Theory]
        [InlineData(8200, false, false)]
        [InlineData(8201, true, false)]
        [InlineData(8204, false, false)]
        [InlineData(8205, true, false)]
        [InlineData(8213, true, false)]
        [InlineData(8214, false, false)]
        [InlineData(12299, false, false)]
        [InlineData(12300, false, true)]
        [InlineData(12309, false, true)]
        [InlineData(12310, false, false)]
        public void IOLinkFamilies(int module_code, bool x_api, bool x_apa)
        {
            Assert.Equal(x_api, APHelpers.IsIOLAPIModule(module_code));
            Assert.Equal(x_apa, APHelpers.IsIOLAPAModule(module_code));
        }
    }
}
