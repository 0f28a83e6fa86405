using System;
using System.IO;
using System.Linq;

namespace AP_Tool.Helper
{
    static class APHelpers
    {
        /// <summary>
        /// IO-Link masters of the AP-I family: 8201 and 8205 to 8213.
        /// </summary>
        public static bool IsIOLAPIModule(int module_code)
        {
            return module_code == 8201 || (module_code >= 8205 && module_code <= 8213);
        }

        /// <summary>
        /// IO-Link masters of the AP-A family: 12300 to 12309.
        /// </summary>
        public static bool IsIOLAPAModule(int module_code)
        {
            return module_code >= 12300 && module_code <= 12309;
        }

        /// <summary>
        /// The .ffwp files in the folder and its subfolders whose name starts with the type
        /// ("CPX-AP-x-GD" for IO-Link components, code 130), or null where there is none.
        /// </summary>
        public static string[] GetFirmwareFiles(int module_code, string type, string folder)
        {
            string prefix = module_code == 130 ? "CPX-AP-x-GD" : type;
            string[] files = Directory.GetFiles(folder, "*.ffwp", SearchOption.AllDirectories)
                .Where(file => Path.GetFileName(file).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(file => file, StringComparer.Ordinal).ToArray();
            return files.Length == 0 ? null : files;
        }
    }
}
