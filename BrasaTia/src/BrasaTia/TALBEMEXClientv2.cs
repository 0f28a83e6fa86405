using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BrasaTia.Data;
using BrasaTia.IPC;
using ENGPv2_Handling;

namespace BrasaTia
{
    /// <summary>
    /// ENGP client over TALBEMEX v2. Each public method returns 0 on success and otherwise a
    /// non-zero value with the reason in its message. One request runs at a time, so several
    /// threads may share a client.
    /// </summary>
    public class TALBEMEXClientv2
    {
        private const ushort TALBEMEX_VERSION = 2;
        private const int TIMEOUT_MS = 3000;
        private const int ERROR_COMMUNICATION = -1;

        private readonly object request_lock = new object();
        private readonly string ip;
        private readonly bool x_debug;
        private TALBEMEXConnection connection;
        private string engx_key;
        private ushort session;

        public TALBEMEXClientv2(string _ip, bool _debug)
        {
            ip = _ip;
            x_debug = _debug;
        }

        /// <summary>
        /// Keeps the key that Init sends to the device with LOGIN.
        /// </summary>
        public void EnableENGx(string key)
        {
            engx_key = key;
        }

        /// <summary>
        /// Connects, checks the TALBEMEX version, reads the buffer size and logs in where a key was
        /// given. A connection that is open already is closed first.
        /// </summary>
        public int Init(out string msg)
        {
            lock (request_lock)
            {
                Close();
                try
                {
                    connection = new TALBEMEXConnection(ip, TIMEOUT_MS, x_debug);
                    connection.Open();
                    connection.Send(new engp_payload_struct(++session, (ushort)talbemex_payload_types.TALBEMEX_PAYLOAD_TALBEMEX_VERSION_REQUEST, new byte[0], true));
                    engp_payload_struct answer = connection.Receive();
                    if (!answer.valid || answer.payload_type != (ushort)talbemex_payload_types.TALBEMEX_PAYLOAD_TALBEMEX_VERSION_RESPONSE || answer.data.Length < 2)
                    {
                        msg = "No TALBEMEX version answer from " + ip + ".";
                        Close();
                        return ERROR_COMMUNICATION;
                    }
                    ushort version = BitConverter.ToUInt16(answer.data, 0);
                    if (version != TALBEMEX_VERSION)
                    {
                        msg = "TALBEMEX version " + version + " of " + ip + " is not supported.";
                        Close();
                        return ERROR_COMMUNICATION;
                    }
                }
                catch (Exception ex)
                {
                    msg = "Connection to " + ip + " failed: " + ex.Message;
                    Close();
                    return ERROR_COMMUNICATION;
                }
            }

            int result = Request(engp_method_ids.ENGP_METHOD_GETBUFFERSIZE, new byte[0], out byte[] size, out msg);
            if (result == 0 && size.Length < 2)
            {
                msg = "Buffer size answer too short.";
                result = ERROR_COMMUNICATION;
            }
            if (result == 0 && engx_key != null)
                result = Request(engp_method_ids.ENGP_METHOD_LOGIN, Encoding.ASCII.GetBytes(engx_key), out _, out msg);
            if (result != 0)
                Close();
            return result;
        }

        /// <summary>
        /// Ends the connection; a later Init connects again.
        /// </summary>
        public void Close()
        {
            lock (request_lock)
            {
                connection?.Close();
                connection = null;
            }
        }

        /// <summary>
        /// Largest data size of one frame, as the device tells; 0 where it can't be read.
        /// </summary>
        public ushort GetMaxBufferSize()
        {
            if (Request(engp_method_ids.ENGP_METHOD_GETBUFFERSIZE, new byte[0], out byte[] size, out _) != 0 || size.Length < 2)
                return 0;
            return BitConverter.ToUInt16(size, 0);
        }

        public int ReadAPParameter(ushort ap_index, ushort parameter_id, ushort instance, out byte[] value, out string msg)
        {
            return Request(engp_method_ids.ENGP_METHOD_AP_PARAMETER_READ, Args(U16(ap_index), U16(parameter_id), U16(instance)), out value, out msg);
        }

        public int WriteAPParameter(ushort ap_index, ushort parameter_id, ushort instance, byte[] value, out string msg)
        {
            return Request(engp_method_ids.ENGP_METHOD_AP_PARAMETER_WRITE, Args(U16(ap_index), U16(parameter_id), U16(instance), value), out _, out msg);
        }

        public int APRestartSystem(ushort mode, out string msg)
        {
            return Request(engp_method_ids.ENGP_METHOD_AP_RESTART_SYSTEM, U16(mode), out _, out msg);
        }

        /// <summary>
        /// Text about the fieldbus device (the AP master).
        /// </summary>
        public int GetDeviceInfo(out string info, out string msg)
        {
            int result = Request(engp_method_ids.ENGP_METHOD_GETDEVICEINFO, new byte[0], out byte[] data, out msg);
            info = result == 0 ? Encoding.ASCII.GetString(data) : "";
            return result;
        }

        public int FileOpen(ushort ap_index, ushort mode, ushort block_size, ushort name_length, byte[] name, out ushort port, out string msg)
        {
            port = 0;
            int result = Request(engp_method_ids.ENGP_METHOD_FILE_OPEN, Args(U16(ap_index), U16(mode), U16(block_size), U16(name_length), name.Take(name_length).ToArray()), out byte[] data, out msg);
            if (result == 0 && data.Length < 2)
            {
                msg = "File open answer too short.";
                return ERROR_COMMUNICATION;
            }
            if (result == 0)
                port = BitConverter.ToUInt16(data, 0);
            return result;
        }

        public int FileWrite(ushort ap_index, ushort port, uint context, ushort length, byte[] data, out string msg)
        {
            return Request(engp_method_ids.ENGP_METHOD_FILE_WRITE, Args(U16(ap_index), U16(port), BitConverter.GetBytes(context), U16(length), data.Take(length).ToArray()), out _, out msg);
        }

        public int FileClose(ushort ap_index, ushort port, out string msg)
        {
            return Request(engp_method_ids.ENGP_METHOD_FILE_CLOSE, Args(U16(ap_index), U16(port)), out _, out msg);
        }

        /// <summary>
        /// Updates the modules of the idents from the FFWP file: the device asks for the file block
        /// by block until it reports done (2) or failed (3), whose text is the result text.
        /// </summary>
        /// <param name="idents">ident index (AP index + 0x8000) and image offset of each module</param>
        /// <param name="file">the FFWP file</param>
        /// <param name="restart">restart the AP system after success</param>
        /// <param name="timeout">seconds to wait for the device to finish</param>
        /// <param name="reset_state">reset the device's update state first</param>
        /// <param name="wait_after_restart">seconds to wait after the restart</param>
        public int UpdateFirmwareTALBEMEX(List<FirmwareIdent> idents, string file, bool restart, int timeout, bool reset_state, int wait_after_restart, out string result_text, out string msg)
        {
            result_text = "";
            byte[] file_data;
            try
            {
                file_data = File.ReadAllBytes(file);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return ERROR_COMMUNICATION;
            }

            int result;
            if (reset_state && (result = Request(engp_method_ids.ENGP_METHOD_AP_RESET_FIRMWARE_UPDATE_STATE, new byte[0], out _, out msg)) != 0)
                return result;

            byte[] args = Args(BitConverter.GetBytes((uint)file_data.Length), U16((ushort)idents.Count));
            foreach (FirmwareIdent ident in idents)
                args = Args(args, U16(ident.IdentIndex), BitConverter.GetBytes(ident.ImageOffset));
            if ((result = Request(engp_method_ids.ENGP_METHOD_AP_UPDATE_FIRMWARE, args, out _, out msg)) != 0)
                return result;

            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                if (sw.Elapsed.TotalSeconds > timeout)
                {
                    msg = "Firmware update did not finish within " + timeout + " s.";
                    return ERROR_COMMUNICATION;
                }
                if ((result = Request(engp_method_ids.ENGP_METHOD_AP_GET_FW_FILE_DATA_REQUEST, new byte[0], out byte[] state_data, out msg)) != 0)
                    return result;
                if (state_data.Length < 8)
                {
                    msg = "Firmware state answer too short.";
                    return ERROR_COMMUNICATION;
                }
                ushort state = BitConverter.ToUInt16(state_data, 0);
                uint offset = BitConverter.ToUInt32(state_data, 2);
                ushort length = BitConverter.ToUInt16(state_data, 6);
                switch (state)
                {
                    case 0:
                        if (offset + length > file_data.Length)
                        {
                            msg = "Device asked for a block beyond the end of the file.";
                            return ERROR_COMMUNICATION;
                        }
                        if ((result = Request(engp_method_ids.ENGP_METHOD_AP_WRITE_FW_FILE_DATA, Args(BitConverter.GetBytes(offset), file_data.Skip((int)offset).Take(length).ToArray()), out _, out msg)) != 0)
                            return result;
                        break;
                    case 1:
                        Thread.Sleep(100);
                        break;
                    case 2:
                        result_text = Encoding.ASCII.GetString(state_data, 8, state_data.Length - 8);
                        if (restart)
                        {
                            if ((result = APRestartSystem(0, out msg)) != 0)
                                return result;
                            Thread.Sleep(wait_after_restart * 1000);
                        }
                        msg = "";
                        return 0;
                    default:
                        result_text = Encoding.ASCII.GetString(state_data, 8, state_data.Length - 8);
                        msg = "Device reports the firmware update failed (state " + state + ").";
                        return state;
                }
            }
        }

        /// <summary>
        /// Sends one ENGP request and waits for its response; result holds the data after the
        /// method id and result, or the device's error text in msg where the result is not 0.
        /// </summary>
        private int Request(engp_method_ids method, byte[] args, out byte[] result_data, out string msg)
        {
            result_data = new byte[0];
            msg = "";
            lock (request_lock)
            {
                if (connection == null)
                {
                    msg = "Not connected to " + ip + ".";
                    return ERROR_COMMUNICATION;
                }
                try
                {
                    ushort request_session = ++session;
                    connection.Send(new engp_payload_struct(request_session, (ushort)talbemex_payload_types.TALBEMEX_PAYLOAD_ENGP_REQUEST, Args(BitConverter.GetBytes((uint)method), args), true));
                    engp_payload_struct answer = connection.Receive();
                    if (!answer.valid)
                    {
                        msg = "Connection to " + ip + " ended without an answer.";
                        return ERROR_COMMUNICATION;
                    }
                    if (answer.payload_type == (ushort)talbemex_payload_types.TALBEMEX_PAYLOAD_STATUS)
                    {
                        uint status = answer.data.Length >= 4 ? BitConverter.ToUInt32(answer.data, 0) : 0;
                        msg = String.Format("Device answered {0} with status 0x{1:X4}.", method, status);
                        return ERROR_COMMUNICATION;
                    }
                    if (answer.payload_type != (ushort)talbemex_payload_types.TALBEMEX_PAYLOAD_ENGP_RESPONSE || answer.session != request_session
                        || answer.data.Length < 8 || BitConverter.ToUInt32(answer.data, 0) != (uint)method)
                    {
                        msg = "Unexpected answer to " + method + ".";
                        return ERROR_COMMUNICATION;
                    }
                    int result = BitConverter.ToInt32(answer.data, 4);
                    result_data = answer.data.Skip(8).ToArray();
                    if (result != 0)
                    {
                        msg = Encoding.ASCII.GetString(result_data);
                        result_data = new byte[0];
                    }
                    return result;
                }
                catch (CITimeoutException ex)
                {
                    // a late answer would be taken for the next one's, so the connection ends here
                    Close();
                    msg = ex.Message;
                    return ERROR_COMMUNICATION;
                }
                catch (Exception ex)
                {
                    Close();
                    msg = "Request " + method + " to " + ip + " failed: " + ex.Message;
                    return ERROR_COMMUNICATION;
                }
            }
        }

        private static byte[] U16(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        private static byte[] Args(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }
    }
}
