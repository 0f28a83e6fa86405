/*
 * Describes one module type: its identifiers (Id, Code, Subcode, ClassID), display texts, ordering
 * data, bitmap names, channel lists, a parameter byte count with default bytes, and three separate
 * parameter address lists. Every member except System is a field-backed getter and setter with no
 * validation. Lists and the default byte array are therefore stored by reference and stay null
 * until assigned. System is the only computed member and depends on Code alone.
 */
using System;
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Module (zb. CPX-PC(1/2/3)...)
    /// </summary>
    public class CPXIniModule
    {
        private int _Id;
        private int _Code;
        private int _Subcode;
        private CPXIniText _Text;
        private CPXIniText _Type;
        private CPXIniText _Description;
        private int _Status;
        private List<string> _Bitmaps;
        /// <summary>
        /// Holds a Version rather than a bool, and it is null until assigned.
        /// </summary>
        private Version _Obsolete;
        private string _PartNumber;
        private int _ClassID;
        private string _OrderCode;
        private string _OrderText;
        /// <summary>
        /// Channels and AdditionalChannelInfo have different element types and are filled
        /// independently. Nothing here links an entry in one list to an entry in the other.
        /// </summary>
        private List<CPXIniModuleChannel> _Channels;
        private List<CPXIniModuleChannelAddress> _AdditionalChannelInfo;
        /// <summary>
        /// ParamBytes and ParamDefaults are set independently, and nothing here keeps the array
        /// length equal to the byte count.
        /// </summary>
        private int _ParamBytes;
        private byte[] _ParamDefaults;
        /// <summary>
        /// An address ends up in ParamAddresses, ReadOnlyParamAddresses or SysParamAddresses only
        /// by which setter receives it. This class neither sorts nor deduplicates the lists, nor
        /// checks them against each other.
        /// </summary>
        private List<CPXIniParamAddress> _ParamAddresses;
        private List<CPXIniParamAddress> _ReadOnlyParamAddresses;
        private List<CPXIniParamAddress> _SysParamAddresses;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        public int Subcode
        {
            get { return _Subcode; }
            set { _Subcode = value; }
        }

        public CPXIniText Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public CPXIniText Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public CPXIniText Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public List<string> Bitmaps
        {
            get { return _Bitmaps; }
            set { _Bitmaps = value; }
        }

        public Version Obsolete
        {
            get { return _Obsolete; }
            set { _Obsolete = value; }
        }

        public string PartNumber
        {
            get { return _PartNumber; }
            set { _PartNumber = value; }
        }

        public int ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }

        public string OrderCode
        {
            get { return _OrderCode; }
            set { _OrderCode = value; }
        }

        public string OrderText
        {
            get { return _OrderText; }
            set { _OrderText = value; }
        }

        public List<CPXIniModuleChannel> Channels
        {
            get { return _Channels; }
            set { _Channels = value; }
        }

        public List<CPXIniModuleChannelAddress> AdditionalChannelInfo
        {
            get { return _AdditionalChannelInfo; }
            set { _AdditionalChannelInfo = value; }
        }

        public int ParamBytes
        {
            get { return _ParamBytes; }
            set { _ParamBytes = value; }
        }

        public byte[] ParamDefaults
        {
            get { return _ParamDefaults; }
            set { _ParamDefaults = value; }
        }

        public List<CPXIniParamAddress> ParamAddresses
        {
            get { return _ParamAddresses; }
            set { _ParamAddresses = value; }
        }

        public List<CPXIniParamAddress> ReadOnlyParamAddresses
        {
            get { return _ReadOnlyParamAddresses; }
            set { _ReadOnlyParamAddresses = value; }
        }

        public List<CPXIniParamAddress> SysParamAddresses
        {
            get { return _SysParamAddresses; }
            set { _SysParamAddresses = value; }
        }

        /// <summary>
        /// gets the system of the module
        /// </summary>
        public CPXModuleSystem System
        {
            get
            {
                // Codes in the inclusive range 142..153 map to MPX, and every other value,
                // including 0 and negative codes, maps to CPX. For example, Code 142 or 153 gives
                // MPX, while 141 or 154 gives CPX. The value is recomputed on every read, so
                // changing Code changes System at once.
                if ((Code >= 142) && (Code <= 153))
                    return CPXModuleSystem.MPX;
                else
                    return CPXModuleSystem.CPX;
            }
        }
    }
}
