/*
 * Locates one parameter inside the device data by group, number, start byte, start bit and bit
 * length, and classifies it as Module, Output, Input or Other with a channel number. The
 * six-argument constructor decodes a raw type code into Type and Channel. The five-argument
 * constructor always sets Type to Other and Channel to -1.
 */
using System;

namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Position eines Parameters innerhalb des Devices
    /// </summary>
    public class CPXIniParamAddress
    {
        public CPXIniParamAddress(CPXIniParameterGroup group, int number, int type, int startbyte, int startbit,
                                  int length)
        {
            Group = group;
            Number = number;
            // The type code is decoded as follows: 64 means the whole module with Channel -1.
            // Codes 0..63 mean an output whose channel equals the code. Codes 128..193 mean an
            // input on channel code minus 128, so 130 gives Input channel 2 and 5 gives Output
            // channel 5. Codes 65..127, codes above 193 and negative codes match no branch, so
            // Type and Channel keep their default field values.
            if (type == 64)
            {
                Type = CPXIniParamType.Module;
                Channel = -1;
            }
            else
                if ((type < 64) && (type >= 0))
                {
                    Type = CPXIniParamType.Output;
                    Channel = type;
                }
                else
                    if ((type >= 128) && (type <= 193))
                    {
                        Type = CPXIniParamType.Input;
                        Channel = type - 128;
                    }
            StartByte = startbyte;
            StartBit = startbit;
            Length = length;
        }

        public CPXIniParamAddress(CPXIniParameterGroup group, int number, int startbyte, int startbit, int length)
        {
            Group = group;
            Number = number;
            StartByte = startbyte;
            StartBit = startbit;
            Length = length;
            Channel = -1;
            Type = CPXIniParamType.Other;
        }

        private CPXIniParameterGroup _Group;
        public CPXIniParameterGroup Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        private int _Number;
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        private CPXIniParamType _Type;
        public CPXIniParamType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private int _Channel;
        public int Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }

        private int _StartByte;
        public int StartByte
        {
            get { return _StartByte; }
            set { _StartByte = value; }
        }

        private int _StartBit;
        public int StartBit
        {
            get { return _StartBit; }
            set { _StartBit = value; }
        }

        private int _Length;
        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }
    }
}
