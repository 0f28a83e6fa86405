using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using ENGPv2_Handling;

namespace BrasaTia.IPC
{
    /// <summary>
    /// TCP transport of TALBEMEX frames to one device: an 8-byte header (u32 size of the data,
    /// u16 session, u16 payload type), then the data. Numbers are little-endian.
    /// </summary>
    class TALBEMEXConnection
    {
        /// <summary>
        /// TCP port of the TALBEMEX service on the device.
        /// </summary>
        public const int TALBEMEX_PORT = 50100;

        private TcpClient client;
        private NetworkStream stream;
        private readonly string ip;
        private readonly int timeout_ms;
        private readonly bool x_debug;

        public TALBEMEXConnection(string _ip, int _timeout_ms, bool _debug)
        {
            ip = _ip;
            timeout_ms = _timeout_ms;
            x_debug = _debug;
        }

        /// <summary>
        /// Connects to the device; throws a SocketException when it refuses and a
        /// CITimeoutException when it does not answer within the timeout.
        /// </summary>
        public void Open()
        {
            client = new TcpClient();
            Task connect = client.ConnectAsync(ip, TALBEMEX_PORT);
            if (Task.WhenAny(connect, Task.Delay(timeout_ms)).Result != connect)
            {
                client.Dispose();
                throw new CITimeoutException("No connection to " + ip + " within " + timeout_ms + " ms.");
            }
            connect.GetAwaiter().GetResult();
            client.NoDelay = true;
            stream = client.GetStream();
            stream.ReadTimeout = timeout_ms;
            stream.WriteTimeout = timeout_ms;
        }

        public void Close()
        {
            client?.Dispose();
            client = null;
            stream = null;
        }

        public void Send(engp_payload_struct frame)
        {
            byte[] raw = new byte[8 + frame.data.Length];
            BitConverter.GetBytes((uint)frame.data.Length).CopyTo(raw, 0);
            BitConverter.GetBytes(frame.session).CopyTo(raw, 4);
            BitConverter.GetBytes(frame.payload_type).CopyTo(raw, 6);
            frame.data.CopyTo(raw, 8);
            if (x_debug)
                Console.WriteLine("TALBEMEX " + ip + " >> " + BitConverter.ToString(raw));
            stream.Write(raw, 0, raw.Length);
        }

        /// <summary>
        /// Reads the next frame; valid is false when the connection ended before a whole frame came.
        /// Throws a CITimeoutException when nothing comes within the timeout.
        /// </summary>
        public engp_payload_struct Receive()
        {
            byte[] header = ReadExactly(8);
            if (header == null)
                return new engp_payload_struct();
            byte[] data = ReadExactly((int)BitConverter.ToUInt32(header, 0));
            if (data == null)
                return new engp_payload_struct();
            if (x_debug)
                Console.WriteLine("TALBEMEX " + ip + " << " + BitConverter.ToString(header) + (data.Length > 0 ? "-" : "") + BitConverter.ToString(data));
            return new engp_payload_struct(BitConverter.ToUInt16(header, 4), BitConverter.ToUInt16(header, 6), data, true);
        }

        private byte[] ReadExactly(int length)
        {
            byte[] buffer = new byte[length];
            try
            {
                stream.ReadExactly(buffer, 0, length);
            }
            catch (EndOfStreamException)
            {
                return null;
            }
            catch (IOException ex) when (ex.InnerException is SocketException se && se.SocketErrorCode == SocketError.TimedOut)
            {
                throw new CITimeoutException("No answer from " + ip + " within " + timeout_ms + " ms.", ex);
            }
            return buffer;
        }
    }
}
