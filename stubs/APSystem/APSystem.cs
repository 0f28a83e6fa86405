// Stand-in for an AP system (the real device can't be had here): answers the TALBEMEX frames and
// ENGP methods that the AP tool sends, from the modules of a modules file. It keeps written
// parameters and files and runs firmware updates from FFWP files; it prints what it does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace APSystem
{
    public class APSystem
    {
        public const int TALBEMEX_PORT = 50100;
        private const ushort BUFFER_SIZE = 1024;

        private class Module
        {
            public uint code;
            public byte hw;
            public bool iol;
            public Dictionary<ushort, byte[]> parameters = new Dictionary<ushort, byte[]>();
            public string file_name;
            public byte[] file_data;
        }

        private class OpenFile
        {
            public ushort ap_index;
            public string name;
            public MemoryStream data = new MemoryStream();
        }

        private readonly IPAddress address;
        private readonly List<Module> modules = new List<Module>();
        private readonly Dictionary<ushort, OpenFile> files = new Dictionary<ushort, OpenFile>();
        private readonly object system_lock = new object();
        private ushort next_port = 1;
        private byte[] fw_file;
        private uint fw_received;
        private List<Tuple<ushort, uint>> fw_idents;
        private bool fw_busy_reported;

        /// <summary>
        /// Reads the modules file: one module a line, AP index = line order, '#' starts a comment:
        /// code hw type product_key serial fw_version [iol].
        /// </summary>
        public APSystem(string modules_file, IPAddress address)
        {
            this.address = address;
            foreach (string line in File.ReadAllLines(modules_file))
            {
                string[] parts = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (parts.Length < 6)
                    throw new FormatException("Module line needs code, hw, type, product key, serial and fw version: " + line);
                Module module = new Module { code = uint.Parse(parts[0]), hw = byte.Parse(parts[1]), iol = parts.Length > 6 && parts[6] == "iol" };
                module.parameters[20000] = BitConverter.GetBytes(module.code);
                module.parameters[20093] = new byte[] { module.hw };
                for (int i = 2; i < 6; i++)
                    module.parameters[(ushort)(20001 + i - 2)] = Encoding.ASCII.GetBytes(parts[i]);
                if (module.iol)
                    module.parameters[20123] = BitConverter.GetBytes(1u);
                modules.Add(module);
            }
        }

        /// <summary>
        /// Listens on the TALBEMEX port of the address; each connection is served by its own thread.
        /// </summary>
        public void Start()
        {
            TcpListener listener = new TcpListener(address, TALBEMEX_PORT);
            listener.Start();
            Log("AP system with " + modules.Count + " modules listens on port " + TALBEMEX_PORT);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] header = new byte[8];
                try
                {
                    while (true)
                    {
                        stream.ReadExactly(header, 0, 8);
                        byte[] data = new byte[BitConverter.ToUInt32(header, 0)];
                        stream.ReadExactly(data, 0, data.Length);
                        ushort payload_type = BitConverter.ToUInt16(header, 6);
                        ushort answer_type;
                        byte[] answer;
                        switch (payload_type)
                        {
                            case 0x00FD: // TALBEMEX version request
                                answer_type = 0x00FE;
                                answer = BitConverter.GetBytes((ushort)2);
                                break;
                            case 0x0001: // ENGP request
                                answer_type = 0x0002;
                                answer = Handle(data);
                                break;
                            default:
                                Log("cannot handle payload type " + payload_type + ", answers with a status");
                                answer_type = 0x00FF;
                                answer = BitConverter.GetBytes(0x8024u);
                                break;
                        }
                        byte[] frame = new byte[8 + answer.Length];
                        BitConverter.GetBytes((uint)answer.Length).CopyTo(frame, 0);
                        Array.Copy(header, 4, frame, 4, 2);
                        BitConverter.GetBytes(answer_type).CopyTo(frame, 6);
                        answer.CopyTo(frame, 8);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (Exception)
                {
                    // the client closed the connection
                }
            }
        }

        /// <summary>
        /// Answers one ENGP request: method id, result (0 = success), then the result data or an
        /// error text.
        /// </summary>
        private byte[] Handle(byte[] request)
        {
            uint method = BitConverter.ToUInt32(request, 0);
            BinaryReader args = new BinaryReader(new MemoryStream(request, 4, request.Length - 4));
            int result = 0;
            byte[] data;
            lock (system_lock)
            {
                try
                {
                    data = Answer(method, args);
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is EndOfStreamException)
                {
                    result = ex is EndOfStreamException ? 2 : 1;
                    string text = ex is EndOfStreamException ? "Arguments of method " + method + " too short." : ex.Message;
                    Log("error: " + text);
                    data = Encoding.ASCII.GetBytes(text);
                }
            }
            return BitConverter.GetBytes(method).Concat(BitConverter.GetBytes(result)).Concat(data).ToArray();
        }

        private byte[] Answer(uint method, BinaryReader args)
        {
            switch (method)
            {
                case 1000: // GETBUFFERSIZE
                    return BitConverter.GetBytes(BUFFER_SIZE);
                case 9010: // LOGIN
                    Log("login");
                    return new byte[0];
                case 1003: // GETDEVICEINFO
                    Log("device info");
                    return Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(modules[0].parameters[20001]) + " at " + address);
                case 20007: // AP_PARAMETER_READ
                    {
                        ushort ap_index = args.ReadUInt16();
                        ushort id = args.ReadUInt16();
                        args.ReadUInt16();
                        if (!GetModule(ap_index).parameters.TryGetValue(id, out byte[] value))
                            throw new InvalidOperationException("Unknown parameter " + id + " at AP index " + ap_index + ".");
                        Log("AP index " + ap_index + ": read parameter " + id);
                        return value;
                    }
                case 20008: // AP_PARAMETER_WRITE
                    {
                        ushort ap_index = args.ReadUInt16();
                        ushort id = args.ReadUInt16();
                        args.ReadUInt16();
                        Module module = GetModule(ap_index);
                        module.parameters[id] = Rest(args);
                        Log("AP index " + ap_index + ": wrote parameter " + id);
                        if (id == 22001)
                            Log("AP index " + ap_index + ": would flash " + (module.file_name == null ? "no file" : module.file_name + " (" + module.file_data.Length + " bytes)"));
                        return new byte[0];
                    }
                case 20060: // FILE_OPEN
                    {
                        OpenFile file = new OpenFile { ap_index = args.ReadUInt16() };
                        GetModule(file.ap_index);
                        args.ReadUInt16();
                        args.ReadUInt16();
                        file.name = Encoding.ASCII.GetString(args.ReadBytes(args.ReadUInt16())).TrimEnd('\0');
                        ushort port = next_port++;
                        files[port] = file;
                        Log("AP index " + file.ap_index + ": opened " + file.name + " as port " + port);
                        return BitConverter.GetBytes(port);
                    }
                case 20062: // FILE_WRITE
                    {
                        OpenFile file = GetFile(args.ReadUInt16(), args.ReadUInt16());
                        args.ReadUInt32();
                        file.data.Write(args.ReadBytes(args.ReadUInt16()));
                        return new byte[0];
                    }
                case 20063: // FILE_CLOSE
                    {
                        ushort ap_index = args.ReadUInt16();
                        ushort port = args.ReadUInt16();
                        OpenFile file = GetFile(ap_index, port);
                        files.Remove(port);
                        Module module = GetModule(ap_index);
                        module.file_name = file.name;
                        module.file_data = file.data.ToArray();
                        Log("AP index " + ap_index + ": stored " + file.name + " (" + module.file_data.Length + " bytes)");
                        return new byte[0];
                    }
                case 20045: // AP_RESET_FIRMWARE_UPDATE_STATE
                    fw_file = null;
                    Log("firmware update state reset");
                    return new byte[0];
                case 20044: // AP_UPDATE_FIRMWARE
                    {
                        uint length = args.ReadUInt32();
                        ushort count = args.ReadUInt16();
                        if (count == 0)
                            throw new InvalidOperationException("No firmware ident given.");
                        fw_idents = new List<Tuple<ushort, uint>>();
                        for (int i = 0; i < count; i++)
                            fw_idents.Add(Tuple.Create(args.ReadUInt16(), args.ReadUInt32()));
                        fw_file = new byte[length];
                        fw_received = 0;
                        fw_busy_reported = false;
                        Log("firmware update of " + count + " modules started, file of " + length + " bytes");
                        return new byte[0];
                    }
                case 20042: // AP_GET_FW_FILE_DATA_REQUEST: state, offset, length, text
                    {
                        if (fw_file == null)
                            throw new InvalidOperationException("No firmware update running.");
                        if (fw_received < fw_file.Length)
                            return FirmwareState(0, fw_received, (ushort)Math.Min(BUFFER_SIZE - 16, fw_file.Length - fw_received), "");
                        if (!fw_busy_reported)
                        {
                            fw_busy_reported = true;
                            Log("flashing");
                            return FirmwareState(1, 0, 0, "");
                        }
                        bool x_ok = Flash(out string text);
                        fw_file = null;
                        return FirmwareState((ushort)(x_ok ? 2 : 3), 0, 0, text);
                    }
                case 20043: // AP_WRITE_FW_FILE_DATA
                    {
                        uint offset = args.ReadUInt32();
                        byte[] block = Rest(args);
                        if (fw_file == null || offset != fw_received || offset + block.Length > fw_file.Length)
                            throw new InvalidOperationException("Firmware block at offset " + offset + " not asked for.");
                        block.CopyTo(fw_file, offset);
                        fw_received += (uint)block.Length;
                        return new byte[0];
                    }
                case 20021: // AP_RESTART_SYSTEM
                    Log("AP system restarts (mode " + args.ReadUInt16() + ")");
                    return new byte[0];
                default:
                    throw new InvalidOperationException("Unknown method " + method + ".");
            }
        }

        /// <summary>
        /// Sets the firmware version of each ident's module to that of the FFWP table entry at the
        /// ident's offset, where the entry's code and HW version fit the module.
        /// </summary>
        private bool Flash(out string text)
        {
            List<string> lines = new List<string>();
            bool x_ok = true;
            int count = fw_file.Length >= 6 && Encoding.ASCII.GetString(fw_file, 0, 4) == "FFWP" ? BitConverter.ToUInt16(fw_file, 4) : -1;
            if (count < 0)
            {
                lines.Add("Not an FFWP file.");
                x_ok = false;
            }
            foreach (Tuple<ushort, uint> ident in count < 0 ? new List<Tuple<ushort, uint>>() : fw_idents)
            {
                int ap_index = ident.Item1 - 0x8000;
                int entry = Enumerable.Range(0, count).FirstOrDefault(i => 6 + i * 46 + 46 <= fw_file.Length && BitConverter.ToUInt32(fw_file, 6 + i * 46 + 6) == ident.Item2, -1);
                Module module = ap_index >= 0 && ap_index < modules.Count ? modules[ap_index] : null;
                uint code = entry < 0 ? 0 : BitConverter.ToUInt32(fw_file, 6 + entry * 46);
                ushort hw = entry < 0 ? (ushort)0 : BitConverter.ToUInt16(fw_file, 6 + entry * 46 + 4);
                if (module == null || entry < 0 || code != (module.iol ? 130 : module.code) || hw != module.hw)
                {
                    lines.Add("AP index " + ap_index + ": failed, no fitting image at offset " + ident.Item2 + ".");
                    x_ok = false;
                    continue;
                }
                string version = Encoding.ASCII.GetString(fw_file, 6 + entry * 46 + 14, 32).TrimEnd('\0');
                module.parameters[20004] = Encoding.ASCII.GetBytes(version);
                lines.Add("AP index " + ap_index + ": updated to " + version + ".");
            }
            lines.ForEach(Log);
            text = string.Join("\n", lines);
            return x_ok;
        }

        private static byte[] FirmwareState(ushort state, uint offset, ushort length, string text)
        {
            return BitConverter.GetBytes(state).Concat(BitConverter.GetBytes(offset)).Concat(BitConverter.GetBytes(length)).Concat(Encoding.ASCII.GetBytes(text)).ToArray();
        }

        private static byte[] Rest(BinaryReader args)
        {
            return args.ReadBytes((int)(args.BaseStream.Length - args.BaseStream.Position));
        }

        private Module GetModule(ushort ap_index)
        {
            if (ap_index >= modules.Count)
                throw new InvalidOperationException("Unknown AP index " + ap_index + ".");
            return modules[ap_index];
        }

        private OpenFile GetFile(ushort ap_index, ushort port)
        {
            if (!files.TryGetValue(port, out OpenFile file) || file.ap_index != ap_index)
                throw new InvalidOperationException("No open file " + port + " at AP index " + ap_index + ".");
            return file;
        }

        private void Log(string text)
        {
            Console.WriteLine("[" + address + "] " + text);
        }
    }
}
