using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using BrasaTia;
using Xunit;

namespace AP_Tool.Tests
{
    /// <summary>
    /// Each job of the AP tool, run as a process against AP system stand-ins on 127.0.0.31 to
    /// 127.0.0.38 (each test that changes a system has its own); nothing answers on 127.0.0.39.
    /// </summary>
    public class ToolTests
    {
        static readonly Lazy<string> firmware_folder = new Lazy<string>(() =>
        {
            for (int i = 31; i <= 38; i++)
                new APSystem.APSystem(ClientTests.ap_system_file, IPAddress.Parse("127.0.0." + i)).Start();
            string folder = Directory.CreateTempSubdirectory("ap_tool_fw").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            ClientTests.WriteFFWP(Path.Combine(folder, "CPX-AP-I-4DI4DO-M12-5P-v1.50.0.ffwp"), (8230, 1, "v1.50.0"), (8230, 2, "v1.50.2"));
            ClientTests.WriteFFWP(Path.Combine(folder, "sub", "CPX-AP-x-GD-v2.0.0.ffwp"), (130, 1, "v2.0.0"));
            ClientTests.WriteFFWP(Path.Combine(folder, "system.ffwp"), (8205, 1, "v1.7.0"), (8321, 1, "v3.0.0"));
            Directory.CreateDirectory(Path.Combine(folder, "bin"));
            File.WriteAllBytes(Path.Combine(folder, "bin", "FIDOapp.signed.bin"), Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            return folder;
        });

        static string Run(params string[] args)
        {
            _ = firmware_folder.Value;
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AP_Tool_CLI.dll"));
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            using (Process tool = Process.Start(start))
            {
                string output = tool.StandardOutput.ReadToEnd() + tool.StandardError.ReadToEnd();
                tool.WaitForExit();
                return output;
            }
        }

        static string Fw(string name)
        {
            return Path.Combine(firmware_folder.Value, name);
        }

        static string[] Rows(string output, string type)
        {
            return output.Split('\n').Where(line => line.Contains("| " + type + " ")).ToArray();
        }

        [Theory]
        [InlineData("-?", "HELP ===")]
        [InlineData("-help", "-fw_update_all=")]
        [InlineData("-scan", "ERROR: No IP address or IP range given.")]
        [InlineData("-ip", "ERROR: No IP-Address given.")]
        [InlineData("-ip=127.0.0", "ERROR: IP-Address not valid.")]
        [InlineData("-ip=127.0.0.5-127.0.0.1", "ERROR: IP-Range not valid.")]
        [InlineData("-ip=127.0.0.1;127.0", "ERROR: IP list not valid.")]
        [InlineData("-bogus", "ERROR: Unknown parameters.")]
        [InlineData("-export", "ERROR: No export file given.")]
        [InlineData("scan", "ERROR: Wrong parameters.")]
        public void HelpAndWrongArguments(string arg, string expected)
        {
            Assert.Contains(expected, Run(arg));
        }

        [Fact]
        public void ScanOfOneSystemARangeAndAList()
        {
            string output = Run("-ip=127.0.0.31", "-scan");
            Assert.Contains("  5 |   152 | CPX-AP-A-FIDO                     | QBFIDO001    |     00D40001 |   1 | v0.9.1", output);
            Assert.Equal(6, output.Split('\n').Count(line => line.Contains(" | ") && !line.StartsWith(" ID")));

            output = Run("-ip=127.0.0.31-127.0.0.32", "-scan", "-parallel");
            Assert.Contains("--- AP System - 127.0.0.32 ---", output);
            Assert.Equal(4, Rows(output, "CPX-AP-I-4DI4DO-M12-5P").Length);

            output = Run("-ip=127.0.0.31;127.0.0.39", "-scan");
            Assert.Single(Rows(output, "CPX-AP-I-4IOL-M12"));
            Assert.Contains("Failed to connect to AP Master 127.0.0.39", output);
        }

        [Fact]
        public void FirmwareUpdateOfChosenModules()
        {
            string output = Run("-ip=127.0.0.33", "-fw_update=1-2,5;" + Fw("CPX-AP-I-4DI4DO-M12-5P-v1.50.0.ffwp"), "-scan");

            Assert.Contains("Warning: No compatible image found for module code 152 with hw rev 1 at index 5.", output);
            Assert.Contains("FW update successful.", output);
            Assert.EndsWith("v1.50.0", Rows(output, "CPX-AP-I-4DI4DO-M12-5P")[0].TrimEnd());
            Assert.EndsWith("v1.50.2", Rows(output, "CPX-AP-I-4DI4DO-M12-5P")[1].TrimEnd());
        }

        [Fact]
        public void FirmwareUpdateFromBinFiles()
        {
            string output = Run("-ip=127.0.0.34", "-fw_update=5;" + Fw("bin/FIDOapp.signed.bin"));
            Assert.Contains("Successfully transfered FW File", output);
            Assert.Contains("Parameter written to trigger fw update", output);

            Assert.DoesNotContain("Failed", Run("-ip=127.0.0.34", "-fw_update=0;" + Fw("bin/FIDOapp.signed.bin")));
            TALBEMEXClientv2 client = new TALBEMEXClientv2("127.0.0.34", false);
            client.Init(out _);
            Assert.Equal(0, client.ReadAPParameter(0, 22001, 0, out byte[] start, out _));
            Assert.Equal(new byte[] { 1 }, start);
            client.Close();
        }

        [Fact]
        public void FirmwareUpdateOfAllModules()
        {
            Assert.Contains("FW update successful.", Run("-ip=127.0.0.35", "-fw_update_all=" + Fw("system.ffwp")));
            string output = Run("-ip=127.0.0.35", "-scan");
            Assert.EndsWith("v3.0.0", Rows(output, "CPX-AP-I-PN-M12")[0].TrimEnd());
            Assert.EndsWith("v1.7.0", Rows(output, "CPX-AP-I-4IOL-M12")[0].TrimEnd());

            output = Run("-ip=127.0.0.36-127.0.0.37", "-fw_update_all=" + firmware_folder.Value);
            Assert.Contains("with firmware file: " + Fw("sub/CPX-AP-x-GD-v2.0.0.ffwp"), output);
            Assert.Contains("No firmware file found for type CPX-AP-I-4IOL-M12", output);
            output = Run("-ip=127.0.0.36;127.0.0.37", "-scan");
            Assert.Equal(2, Rows(output, "VAEM-AP-GD").Count(row => row.TrimEnd().EndsWith("v2.0.0")));
            Assert.Equal(4, Rows(output, "CPX-AP-I-4DI4DO-M12-5P").Count(row => row.Contains("| v1.50.")));
        }

        [Fact]
        public void ExportToFilesAndFolders()
        {
            string folder = Directory.CreateTempSubdirectory("ap_tool_export").FullName;

            Run("-ip=127.0.0.31", "-export=" + Path.Combine(folder, "system.apte"));
            Assert.Contains("<Type>CPX-AP-A-FIDO</Type>", File.ReadAllText(Path.Combine(folder, "system.apte")));
            Run("-ip=127.0.0.31", "-export=" + Path.Combine(folder, "system.aptez"), "-full_export");
            using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(folder, "system.aptez")))
            {
                Assert.Equal("CPX-AP-I-PN-M12 at 127.0.0.31", new StreamReader(archive.GetEntry("fieldbus_device.txt").Open()).ReadToEnd());
                Assert.NotNull(archive.GetEntry("configuration.apte"));
            }
            Run("-ip=127.0.0.31", "-export=" + folder);
            Run("-ip=127.0.0.31-127.0.0.32", "-export=" + folder, "-full_export");
            Run("-ip=127.0.0.31-127.0.0.32", "-export=" + Path.Combine(folder, "range.apte"));

            string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
            Assert.Contains(files, f => f.StartsWith("configuration_127.0.0.31_") && f.EndsWith(".apte"));
            Assert.Contains(files, f => f.StartsWith("configuration_127.0.0.32_") && f.EndsWith(".aptez"));
            Assert.Contains("range127.0.0.32.apte", files);
            Assert.Equal(7, files.Length);
        }

        [Fact]
        public void RestartAfterFirmwareUpdate()
        {
            string fw_file = Fw("CPX-AP-I-4DI4DO-M12-5P-v1.50.0.ffwp");

            Assert.Contains("Trigger system restart!", Run("-ip=127.0.0.38", "-restart"));
            Assert.DoesNotContain("Trigger system restart", Run("-ip=127.0.0.38", "-fw_update=5;" + fw_file, "-restart"));
            Assert.Contains("Trigger system restart!", Run("-ip=127.0.0.38", "-fw_update=5;" + fw_file, "-restart", "-force_restart"));
            Assert.Contains("did not finish within 0 s", Run("-ip=127.0.0.38", "-fw_update=1;" + fw_file, "-timeout_fw_update=0", "-wait_after_restart=0"));
        }

        [Fact]
        public void ProductionLogLevelAndDebug()
        {
            Assert.Equal("", Run("-ip=127.0.0.38", "-production=1;8230;KEY"));
            Assert.Contains("Failed to connect to AP Master", Run("-ip=127.0.0.39", "-production=1;8230"));
            Assert.Equal("", Run("-ip=127.0.0.38", "-log_level=Error", "-export=" + Path.Combine(Path.GetTempPath(), "ap_tool_log.apte")));
            Assert.Contains("TALBEMEX 127.0.0.38 >> 00-00-00-00-01-00-FD-00", Run("-ip=127.0.0.38", "-debug", "-restart"));
        }
    }
}
