using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BrasaTia;
using BrasaTia.Data;
using Xunit;

namespace AP_Tool.Tests
{
    /// <summary>
    /// The device protocol client against the AP system stand-in on 127.0.0.21, and against raw
    /// listeners for the frames the stand-in doesn't send.
    /// </summary>
    public class ClientTests
    {
        internal static readonly string ap_system_file = Path.Combine(AppContext.BaseDirectory, "data", "ap_system.txt");
        static readonly Lazy<bool> stand_in = new Lazy<bool>(() =>
        {
            new APSystem.APSystem(ap_system_file, IPAddress.Parse("127.0.0.21")).Start();
            return true;
        });

        /// <summary>
        /// Writes an FFWP file: "FFWP", u16 count, 46-byte entries (u32 code, u16 hw, u32 offset,
        /// u32 length, 32 bytes version), then the images.
        /// </summary>
        internal static void WriteFFWP(string path, params (uint code, ushort hw, string version)[] images)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("FFWP"));
                writer.Write((ushort)images.Length);
                for (int i = 0; i < images.Length; i++)
                {
                    writer.Write(images[i].code);
                    writer.Write(images[i].hw);
                    writer.Write((uint)(6 + images.Length * 46 + i * 3000));
                    writer.Write(3000u);
                    writer.Write(Encoding.ASCII.GetBytes(images[i].version.PadRight(32, '\0')));
                }
                for (int i = 0; i < images.Length; i++)
                    writer.Write(Enumerable.Repeat((byte)i, 3000).ToArray());
            }
        }

        static TALBEMEXClientv2 Connect()
        {
            _ = stand_in.Value;
            TALBEMEXClientv2 client = new TALBEMEXClientv2("127.0.0.21", false);
            client.EnableENGx("<ENGX_ENABLE_KEY>");
            Assert.Equal(0, client.Init(out string msg));
            return client;
        }

        [Fact]
        public void ParameterReadAndWrite()
        {
            TALBEMEXClientv2 client = Connect();

            Assert.Equal(0, client.ReadAPParameter(1, 20001, 0, out byte[] type, out _));
            Assert.Equal("CPX-AP-I-4DI4DO-M12-5P", Encoding.ASCII.GetString(type));
            Assert.Equal(0, client.WriteAPParameter(1, 30000, 0, new byte[] { 5, 6 }, out _));
            Assert.Equal(0, client.ReadAPParameter(1, 30000, 0, out byte[] value, out _));
            Assert.Equal(new byte[] { 5, 6 }, value);

            Assert.NotEqual(0, client.ReadAPParameter(99, 20000, 0, out _, out string msg));
            Assert.Equal("Unknown AP index 99.", msg);
            client.Close();
            Assert.NotEqual(0, client.ReadAPParameter(1, 20000, 0, out _, out _));
        }

        [Fact]
        public void FileTransfer()
        {
            TALBEMEXClientv2 client = Connect();
            byte[] name = Encoding.ASCII.GetBytes("/var/tmp/test.bin\0");

            Assert.True(client.GetMaxBufferSize() > 40);
            Assert.Equal(0, client.FileOpen(5, 1, 100, (ushort)name.Length, name, out ushort port, out _));
            Assert.Equal(0, client.FileWrite(5, port, 0, 3, new byte[] { 1, 2, 3, 4 }, out _));
            Assert.Equal(0, client.FileClose(5, port, out _));
            Assert.NotEqual(0, client.FileWrite(5, port, 1, 1, new byte[] { 1 }, out string msg));
            Assert.Contains("No open file", msg);
        }

        [Fact]
        public void FirmwareUpdateChangesTheVersion()
        {
            TALBEMEXClientv2 client = Connect();
            string file = Path.GetTempFileName();
            WriteFFWP(file, (8230, 1, "v1.50.0"), (8230, 2, "v2.0.1"));

            List<FirmwareIdent> idents = new List<FirmwareIdent> { new FirmwareIdent(0x8000 + 2, 6 + 2 * 46 + 3000) };
            Assert.Equal(0, client.UpdateFirmwareTALBEMEX(idents, file, false, 30, true, 0, out string result, out string msg));
            Assert.Contains("AP index 2: updated to v2.0.1", result);
            client.ReadAPParameter(2, 20004, 0, out byte[] version, out _);
            Assert.Equal("v2.0.1", Encoding.ASCII.GetString(version));

            idents = new List<FirmwareIdent> { new FirmwareIdent(0x8000 + 1, 6 + 2 * 46 + 3000) };
            Assert.NotEqual(0, client.UpdateFirmwareTALBEMEX(idents, file, false, 30, false, 0, out result, out msg));
            Assert.Contains("AP index 1: failed", result);
        }

        [Fact]
        public void RefusedConnection()
        {
            TALBEMEXClientv2 client = new TALBEMEXClientv2("127.0.0.22", false);
            Assert.NotEqual(0, client.Init(out string msg));
            Assert.Contains("127.0.0.22", msg);
        }

        /// <summary>
        /// A raw device that answers the version request, then handles the first ENGP request with
        /// answer (null: no answer at all).
        /// </summary>
        static string InitAgainstRawDevice(string ip, byte[] answer)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(ip), 50100);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient device = listener.AcceptTcpClient())
                {
                    NetworkStream stream = device.GetStream();
                    byte[] header = new byte[8];
                    stream.ReadExactly(header);
                    stream.Write(new byte[] { 2, 0, 0, 0 }.Concat(header.Skip(4).Take(2)).Concat(new byte[] { 0xFE, 0, 2, 0 }).ToArray());
                    stream.ReadExactly(header);
                    stream.ReadExactly(new byte[BitConverter.ToUInt32(header, 0)]);
                    if (answer != null)
                        stream.Write(answer);
                    Thread.Sleep(4000);
                }
                listener.Stop();
            }) { IsBackground = true }.Start();

            TALBEMEXClientv2 client = new TALBEMEXClientv2(ip, false);
            Assert.NotEqual(0, client.Init(out string msg));
            return msg;
        }

        [Fact]
        public void StatusFrameIsAnError()
        {
            string msg = InitAgainstRawDevice("127.0.0.23", new byte[] { 4, 0, 0, 0, 1, 0, 0xFF, 0, 0x24, 0x80, 0, 0 });
            Assert.Contains("status 0x8024", msg);
        }

        [Fact]
        public void TimeoutIsAnError()
        {
            string msg = InitAgainstRawDevice("127.0.0.24", null);
            Assert.Contains("No answer from 127.0.0.24", msg);
        }
    }
}
