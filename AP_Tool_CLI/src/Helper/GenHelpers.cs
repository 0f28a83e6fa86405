using System;
using System.IO;
using System.Text;
using BrasaTia;

namespace AP_Tool.Helper
{
    static class GenHelpers
    {
        /// <summary>
        /// Sends each .bin file of the folder to the fieldbus device (AP index 0) as
        /// /var/tmp/&lt;name&gt; and starts its update with parameter 22001.
        /// </summary>
        public static void UpdateProfinet(string ip, StringBuilder file_path, out bool x_failure, out string msg)
        {
            x_failure = true;
            string[] files = Directory.GetFiles(file_path.ToString(), "*.bin");
            if (files.Length == 0)
            {
                msg = "No .bin file in " + file_path + ".";
                return;
            }

            TALBEMEXClientv2 client = new TALBEMEXClientv2(ip, false);
            if (client.Init(out msg) != 0)
                return;

            ushort block_size = (ushort)(client.GetMaxBufferSize() - 40);
            foreach (string file in files)
            {
                byte[] name = Encoding.ASCII.GetBytes("/var/tmp/" + Path.GetFileName(file) + "\0");
                byte[] data = File.ReadAllBytes(file);
                if (client.FileOpen(0, 1, block_size, (ushort)name.Length, name, out ushort port, out msg) != 0)
                {
                    client.Close();
                    return;
                }
                for (int position = 0, context = 0; position < data.Length; position += block_size, context++)
                {
                    ushort length = (ushort)Math.Min(block_size, data.Length - position);
                    if (client.FileWrite(0, port, (uint)context, length, data.AsSpan(position, length).ToArray(), out msg) != 0)
                    {
                        client.Close();
                        return;
                    }
                }
                if (client.FileClose(0, port, out msg) != 0 || client.WriteAPParameter(0, 22001, 0, new byte[] { 0x01 }, out msg) != 0)
                {
                    client.Close();
                    return;
                }
            }
            client.Close();
            x_failure = false;
            msg = "Update of " + files.Length + " file(s) started.";
        }
    }
}
