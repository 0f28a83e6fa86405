using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AP_Tool.ObjectModels;
using BrasaTia;

namespace AP_Tool.ViewModels
{
    /// <summary>
    /// One AP system on the network: its connection, the modules that the scan found, and the log.
    /// </summary>
    class APNetworkViewModel
    {
        /// <param name="id">number of this view</param>
        /// <param name="parent">the view that holds this one; none on the command line</param>
        public APNetworkViewModel(ushort id, object parent)
        {
            APList = new List<APModule>();
        }

        public LogLevel LogLevelCmdLine { get; set; }

        public bool xCmdLine { get; set; }

        /// <summary>
        /// TALBEMEX version of ENGPClient.
        /// </summary>
        public int UseTalbemex { get; set; }

        public TALBEMEXClientv2 ENGPClient { get; set; }

        public IPAddress UsedIPAddress { get; set; }

        public IPAddress APMasterAddress { get; set; }

        public List<APModule> APList { get; set; }

        /// <summary>
        /// Prints the text on the console where the tool runs on the command line and the level lies
        /// within LogLevelCmdLine.
        /// </summary>
        public void CreateLogEntry(LogLevel level, string text)
        {
            if (xCmdLine && level <= LogLevelCmdLine)
                Console.WriteLine(text);
        }

        /// <summary>
        /// Scans the AP system into APList in AP index order: the module codes from index 0 on until
        /// a read fails, then each module's data, read in parallel with x_parallel.
        /// </summary>
        /// <param name="x_background">scan on a thread of its own and return at once</param>
        public void UpdateAPSystemThread(bool x_background, bool x_parallel)
        {
            Thread scan_thread = new Thread(() => UpdateAPSystem(x_parallel));
            scan_thread.Start();
            if (!x_background)
                scan_thread.Join();
        }

        private void UpdateAPSystem(bool x_parallel)
        {
            List<APModule> modules = new List<APModule>();
            APList = modules;
            string msg;
            if (ENGPClient.Init(out msg) != 0)
            {
                CreateLogEntry(LogLevel.Error, "Failed to connect to AP Master " + UsedIPAddress + ": " + msg);
                return;
            }

            byte[] output;
            for (ushort ap_index = 0; ENGPClient.ReadAPParameter(ap_index, 20000, 0, out output, out msg) == 0 && output.Length == 4; ap_index++)
            {
                modules.Add(new APModule { APIndex = ap_index, ModuleCode = (int)BitConverter.ToUInt32(output, 0) });
            }
            CreateLogEntry(LogLevel.Debug, String.Format("{0} modules found at {1}.", modules.Count, UsedIPAddress));

            Action<APModule> read_module = module =>
            {
                ushort ap_index = (ushort)module.APIndex;
                byte[] value;
                if (ENGPClient.ReadAPParameter(ap_index, 20093, 0, out value, out _) == 0 && value.Length > 0)
                    module.HWVersion = value[0];
                module.Simulated = ENGPClient.ReadAPParameter(ap_index, 20123, 0, out value, out _) == 0 && value.Length == 4;
                module.Type = ReadText(ap_index, 20001);
                module.ProductKey = ReadText(ap_index, 20002);
                module.SerialNumber = ReadText(ap_index, 20003);
                module.FWVersion = ReadText(ap_index, 20004);
            };
            if (x_parallel)
                Parallel.ForEach(modules, read_module);
            else
                modules.ForEach(read_module);
            ENGPClient.Close();
        }

        private string ReadText(ushort ap_index, ushort parameter_id)
        {
            byte[] value;
            string msg;
            if (ENGPClient.ReadAPParameter(ap_index, parameter_id, 0, out value, out msg) != 0)
            {
                CreateLogEntry(LogLevel.Warning, String.Format("Failed to read parameter {0} of index {1}: {2}", parameter_id, ap_index, msg));
                return "";
            }
            return Encoding.ASCII.GetString(value).TrimEnd('\0');
        }

        /// <summary>
        /// Writes the scanned system as XML (the module list).
        /// </summary>
        public bool SaveInfosToApte(string file)
        {
            try
            {
                using (FileStream stream = File.Create(file))
                {
                    new XmlSerializer(typeof(List<APModule>)).Serialize(stream, APList);
                }
            }
            catch (Exception ex)
            {
                CreateLogEntry(LogLevel.Error, "Failed to export AP system to " + file + ": " + ex.Message);
                return false;
            }
            CreateLogEntry(LogLevel.Info, "AP system exported to " + file);
            return true;
        }

        /// <summary>
        /// Writes configuration_&lt;ip&gt;_&lt;yyyy_MM_dd_HHmm&gt;.apte into the folder.
        /// </summary>
        public bool SaveInfosToApte(string folder, out string msg)
        {
            string file = Path.Combine(folder, "configuration_" + UsedIPAddress + "_" + DateTime.Now.ToString("yyyy_MM_dd_HHmm", CultureInfo.InvariantCulture) + ".apte");
            bool x_saved = SaveInfosToApte(file);
            msg = (x_saved ? "Exported to " : "Failed to export to ") + file;
            return x_saved;
        }

        /// <summary>
        /// The full export: a zip holding the scanned system as XML and the fieldbus device's info.
        /// </summary>
        public bool SaveInfosToAptez(string file)
        {
            string device_info = "";
            string msg;
            if (ENGPClient.Init(out msg) != 0 || ENGPClient.GetDeviceInfo(out device_info, out msg) != 0)
                CreateLogEntry(LogLevel.Error, "Failed to read the fieldbus device info: " + msg);
            ENGPClient.Close();
            try
            {
                using (ZipArchive archive = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
                {
                    using (Stream stream = archive.CreateEntry("configuration.apte").Open())
                    {
                        new XmlSerializer(typeof(List<APModule>)).Serialize(stream, APList);
                    }
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry("fieldbus_device.txt").Open()))
                    {
                        writer.Write(device_info);
                    }
                }
            }
            catch (Exception ex)
            {
                CreateLogEntry(LogLevel.Error, "Failed to export AP system to " + file + ": " + ex.Message);
                return false;
            }
            CreateLogEntry(LogLevel.Info, "AP system exported to " + file);
            return true;
        }

        /// <summary>
        /// Writes configuration_&lt;ip&gt;_&lt;yyyy_MM_dd_HHmm&gt;.aptez into the folder.
        /// </summary>
        public bool SaveInfosToAptez(string folder, out string msg)
        {
            string file = Path.Combine(folder, "configuration_" + UsedIPAddress + "_" + DateTime.Now.ToString("yyyy_MM_dd_HHmm", CultureInfo.InvariantCulture) + ".aptez");
            bool x_saved = SaveInfosToAptez(file);
            msg = (x_saved ? "Exported to " : "Failed to export to ") + file;
            return x_saved;
        }
    }
}
