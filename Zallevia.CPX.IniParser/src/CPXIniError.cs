/*
 * Pairs a numeric error id of a device with its message text, both as plain settable properties
 * with no checks.
 */
namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Error-Klasse enthält Fehlercodes eines Devices
    /// </summary>
    public class CPXIniError
    {
        private int _Id;
        public int Id
        {
          get { return _Id; }
          set { _Id = value; }
        }

        private CPXIniText _Messages;

        public CPXIniText Messages
        {
            get { return _Messages; }
            set { _Messages = value; }
        }
    }
}
