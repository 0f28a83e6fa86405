using BrasaTia;
using System.Net.Sockets;
using System.Collections.Concurrent;

namespace BrasaTia
{
    /// <summary>
    /// These are device command ids, and each number is the value that names a command. Renumbering
    /// a member changes which command it stands for. The values have gaps (there is no 5, and
    /// nothing from 12 to 18), so don't iterate over them or index by value.
    /// </summary>
    enum engp_method_ids
    {
        /// <summary>
        /// Because this member is 0, it is also default(engp_method_ids). An unset field of this
        /// type therefore reads as this command, not as "no command".
        /// </summary>
        ENGP_METHOD_GETBUFFERSIZEOLD = 0,
        ENGP_METHOD_READVALUE = 1,
        ENGP_METHOD_READVALUEARRAY = 2,
        ENGP_METHOD_WRITEVALUE = 3,
        ENGP_METHOD_WRITEVALUEARRAY = 4,
        /// <summary>
        /// Transfers use three consecutive ids for start, data and end: 6, 7, 8 here and 9, 10, 11
        /// for writing. The firmware, device info and file groups follow the same pattern.
        /// </summary>
        ENGP_METHOD_PARAMETERSETREADSTART = 6,
        ENGP_METHOD_PARAMETERSETREADDATA = 7,
        ENGP_METHOD_PARAMETERSETREADEND = 8,
        ENGP_METHOD_PARAMETERSETWRITESTART = 9,
        ENGP_METHOD_PARAMETERSETWRITEDATA = 10,
        ENGP_METHOD_PARAMETERSETWRITEEND = 11,
        ENGP_METHOD_READFHPPGROUP = 19,
        ENGP_METHOD_READTOOLGROUP = 20,
        ENGP_METHOD_READDATASTORAGE = 21,
        ENGP_METHOD_READPHYSICALQUANTITY = 22,
        ENGP_METHOD_GETDIAGNOSISSTATUS = 23,
        ENGP_METHOD_ACKWNOLEDGESINGLEDIAGNOSIS = 24,
        ENGP_METHOD_ACKWNOLEDGEDEVICEDIAGNOSIS = 25,
        ENGP_METHOD_UPDATEIPSETTINGS = 30,
        ENGP_METHOD_RESETDEVICE = 31,
        ENGP_METHOD_IDENTIFYDEVICE = 32,
        ENGP_METHOD_STARTTRACE = 34,
        ENGP_METHOD_STOPTRACE = 35,
        ENGP_METHOD_RESETMOC = 49,
        ENGP_METHOD_GETDATATRACESAMPLES = 55,
        ENGP_METHOD_GETTIMINGTRACESAMPLES = 56,
        ENGP_METHOD_PERFORMUNITCONVERSION = 115,
        ENGP_METHOD_SETIDENTIFYSTATE = 160,
        ENGP_METHOD_SETLEDTESTSTATE = 161,
        ENGP_METHOD_SAVEPARAMETERSET = 570,
        ENGP_METHOD_REMOVEPARAMETERSET = 571,
        ENGP_METHOD_LOADEEPROMPARAMETERS = 572,
        ENGP_METHOD_SAVEEEPROMPARAMETERS = 573,
        ENGP_METHOD_FORMATMEMORY = 680,
        ENGP_METHOD_SAVETOENCODER = 840,
        ENGP_METHOD_RESETREFERENCE = 841,
        ENGP_METHOD_STOPAUTOTUNING = 861,
        ENGP_METHOD_STARTTESTMOVEMENT = 862,
        ENGP_METHOD_ASSIGNPARAMETERS = 863,
        ENGP_METHOD_EXECUTEFIRMWAREUPDATE = 960,
        ENGP_METHOD_FIRMWAREREADSTART = 961,
        ENGP_METHOD_FIRMWAREREADDATA = 962,
        ENGP_METHOD_FIRMWAREREADEND = 963,
        ENGP_METHOD_FIRMWAREWRITESTART = 964,
        ENGP_METHOD_FIRMWAREWRITEDATA = 965,
        ENGP_METHOD_FIRMWAREWRITEEND = 966,
        ENGP_METHOD_GETBUFFERSIZE = 1000,
        ENGP_METHOD_GETDEVICEINFO = 1003,
        ENGP_METHOD_GETDEVICEDESCRIPTIONINFO = 1004,
        ENGP_METHOD_READDIAGNOSISCURRENT = 1120,
        ENGP_METHOD_ACKDIAGNOSISALL = 1121,
        ENGP_METHOD_ACKDIAGNOSISAXIS = 1122,
        ENGP_METHOD_GETMESSAGESTATE = 1123,
        ENGP_METHOD_FORCEINPUT = 1130,
        ENGP_METHOD_RELEASEFORCEINPUT = 1131,
        ENGP_METHOD_FORCEOUTPUT = 1132,
        ENGP_METHOD_RELEASEFORCEOUTPUT = 1133,
        ENGP_METHOD_APPLYIOSETTINGS = 1134,
        ENGP_METHOD_LOGIN = 9010,
        ENGP_METHOD_LOGOUT = 9011,
        ENGP_METHOD_ACTIVATEUSER = 9312,
        ENGP_METHOD_DEACTIVATEUSER = 9313,
        ENGP_METHOD_DEVICEINFOREADSTART = 10031,
        ENGP_METHOD_DEVICEINFOREADDATA = 10032,
        ENGP_METHOD_DEVICEINFOREADEND = 10033,
        ENGP_METHOD_DEVICEINFOWRITESTART = 10034,
        ENGP_METHOD_DEVICEINFOWRITEDATA = 10035,
        ENGP_METHOD_DEVICEINFOWRITEEND = 10036,
        ENGP_METHOD_REQUESTMASTERCONTROL = 10101,
        ENGP_METHOD_RETURNMASTERCONTROL = 10102,
        ENGP_METHOD_POWERON = 10105,
        ENGP_METHOD_POWEROFF = 10106,
        ENGP_METHOD_STOP = 10107,
        ENGP_METHOD_HOME = 10108,
        ENGP_METHOD_POSITION = 10109,
        ENGP_METHOD_VELOCITY = 10110,
        ENGP_METHOD_TORQUE = 10111,
        ENGP_METHOD_TORQUEWITHBRAKE = 10112,
        ENGP_METHOD_JOG = 10113,
        ENGP_METHOD_RECORD = 10114,
        ENGP_METHOD_BRAKE = 10115,
        ENGP_METHOD_REINIT = 10320,
        ENGP_METHOD_FILEREADSTART = 11241,
        ENGP_METHOD_FILEREADDATA = 11242,
        ENGP_METHOD_FILEREADEND = 11243,
        ENGP_METHOD_FILEWRITESTART = 11244,
        ENGP_METHOD_FILEWRITEDATA = 11245,
        ENGP_METHOD_FILEWRITEEND = 11246,
        ENGP_METHOD_SYNCHRONIZETIME = 13612,
        ENGP_METHOD_AP_PARAMETER_READ = 20007, //! AP: Read parameters from application process
        ENGP_METHOD_AP_PARAMETER_WRITE = 20008, //! AP: Write parameters to application process
        ENGP_METHOD_AP_FILESERVICE_READ = 20009, //! AP: Read a file service file from the device
        ENGP_METHOD_AP_FILESERVICE_WRITE = 20010, //! AP: Write a file service file to the device
        ENGP_METHOD_AP_FILESERVICE_ERASE = 20011, //! AP: Erase a file service file to the device
        ENGP_METHOD_AP_RESET_DEVICE = 20020, //! AP: Trigger bus restart
        ENGP_METHOD_AP_RESTART_SYSTEM = 20021, //! AP: Trigger system restart
        ENGP_METHOD_AP_GET_FULL_DIAG_IMAGE = 20027, //! AP: Get a device's system diagnosis image + AP system diag image  
        ENGP_METHOD_AP_SET_IDENTIFY_MODE = 20031, //! AP: Set the device identification     
        ENGP_METHOD_AP_GET_AP_SYSTEM_STATE = 20040, //! AP: Get the current AP system state
        ENGP_METHOD_AP_SET_AP_SYSTEM_STATE = 20041, //! AP: set the current AP system state
        ENGP_METHOD_AP_GET_FW_FILE_DATA_REQUEST = 20042, //! AP: request to get an exact file data block 
        ENGP_METHOD_AP_WRITE_FW_FILE_DATA = 20043, //! AP: get an exact file data block
        ENGP_METHOD_AP_UPDATE_FIRMWARE = 20044, //! AP: execute the firmware update
        ENGP_METHOD_AP_RESET_FIRMWARE_UPDATE_STATE = 20045,
        ENGP_METHOD_AP_GET_PROCESS_INPUT_DATA = 20046, //! AP: Get a current PDI value
        ENGP_METHOD_AP_GET_PROCESS_OUTPUT_DATA = 20047, //! AP: Get a current PDO value
        ENGP_METHOD_AP_GET_BASIC_INFORMATION = 20048, //! AP: Get basic device information of a device
        ENGP_METHOD_CI_COMMAND = 20049, //! Common Interface, general API
        /* Further ENGP specific command codes */ 
        ENGP_METHOD_GET_FILE_SIZE = 20059, //! Get the current size of a file
        ENGP_METHOD_FILE_OPEN = 20060, //! Open ENGP specific file
        ENGP_METHOD_FILE_READ = 20061, //! Read ENGP specific file
        ENGP_METHOD_FILE_WRITE = 20062, //! Write ENGP specific file
        ENGP_METHOD_FILE_CLOSE = 20063, //! Close ENGP specific file
        ENGP_METHOD_START_TALBEMEX_TOPOLOGY_SCAN = 20100, //! Start a frame based topology scan in TALBEMEX
        ENGP_METHOD_GET_FILESERVICE_TYPE = 20102, //! Get the type of the fileservice: CSV: returns 0, ENMF: returns 1
        /// <summary>
        /// 100501 is above the ushort limit of 65535, so this enum must keep its default int
        /// backing. Giving it a ushort base like talbemex_payload_types would not compile.
        /// </summary>
        ENGP_METHOD_REQUESTLOGCLEARANC = 100501,

    };

    /// <summary>
    /// These status codes are int-backed. Every value except OK has bit 0x8000 set. Several of
    /// them, such as MORE_SECTIONS, describe normal traffic rather than failures.
    /// </summary>
    enum talbemex_error_codes
    {
        /// <summary>
        /// Zero is also default(talbemex_error_codes), so an unset status reads as OK.
        /// </summary>
        TALBEMEX_STATUS_OK = 0,

        //! This frame contains more sections. 
        TALBEMEX_STATUS_MORE_SECTIONS = 0x8011,

        //! We received a request. 
        TALBEMEX_STATUS_RECEIVED_REQUEST = 0x8021,
        //! We received a response. 
        TALBEMEX_STATUS_RECEIVED_RESPONSE = 0x8022,

        TALBEMEX_STATUS_FRAME_WAS_ROUTED = 0x8023,
        //! We received a status message. (this usually contains an error code)
        TALBEMEX_STATUS_RECEIVED_STATUS = 0x8024,
    }

    /// <summary>
    /// The ushort backing means every value fits in a 16-bit field. All current values lie between
    /// 0x0000 and 0x00FF.
    /// </summary>
    enum talbemex_payload_types : ushort
    {
        /// <summary>
        /// Zero is also default(talbemex_payload_types), so an unset payload type reads as NONE.
        /// </summary>
        TALBEMEX_PAYLOAD_NONE = 0x0000,
        /// <summary>
        /// Request values are odd, and each response is its request plus one: 0x0001/0x0002,
        /// 0x0003/0x0004 and 0x00FD/0x00FE.
        /// </summary>
        TALBEMEX_PAYLOAD_ENGP_REQUEST = 0x0001,
        TALBEMEX_PAYLOAD_ENGP_RESPONSE = 0x0002,
        TALBEMEX_PAYLOAD_CI_REQUEST = 0x0003,
        TALBEMEX_PAYLOAD_CI_RESPONSE = 0x0004,
        TALBEMEX_PAYLOAD_TALBEMEX_VERSION_REQUEST = 0x00FD,
        TALBEMEX_PAYLOAD_TALBEMEX_VERSION_RESPONSE = 0x00FE,
        TALBEMEX_PAYLOAD_STATUS = 0x00FF,
    };
}
