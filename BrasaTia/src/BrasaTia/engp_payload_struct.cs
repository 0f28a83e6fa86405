using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading.Tasks.Dataflow;

namespace BrasaTia
{
    /// <summary>
    ///  holds a parsed payload structure
    ///
    ///  (header) - size(4), session(2), payload_type(2)
    ///  (data) - byte data with length of size
    /// </summary>
    struct engp_payload_struct
    {
        public ushort session;
        public ushort payload_type;
        /// <summary>
        /// copies of this struct share one array
        /// </summary>
        public byte[] data;
        /// <summary>
        /// a default instance has valid false and data null, so check valid before using data
        /// </summary>
        public bool valid;

        public engp_payload_struct(ushort _session, ushort _payload_type, byte[] _data, bool _valid)
        {
            session = _session;
            payload_type = _payload_type;
            data = _data;
            valid = _valid;
        }
    }
}
