using System;
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Parameter definition: its title, format, range type, default and limits, and the bit
    /// positions it occupies.
    /// </summary>
    public class CPXIniParameter
    {
        /// <summary>
        /// Id des Parameters (z.b. 10297)
        /// </summary>
        private int _Id = 0;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Titel des Parameters
        /// </summary>
        private CPXIniText _Text;
        public CPXIniText Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        /// <summary>
        /// Liste der auflösbaren strings
        /// </summary>
        private CPXIniParamFormat _Format;
        public CPXIniParamFormat Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        /// <summary>
        /// Typ des Wertebereichs
        /// </summary>
        private CPXIniParamRangeType _RangeType;
        public CPXIniParamRangeType RangeType
        {
            get { return _RangeType; }
            set { _RangeType = value; }
        }

        /// <summary>
        /// Einzelader/Liste der CPXIniParamAddress-Items
        /// </summary>
        private List<CPXIniParamAddress> _SubParameterAddresses = null;
        /// <summary>
        /// Null by default and stays null unless a list is assigned, so check for null before
        /// enumerating.
        /// </summary>
        public List<CPXIniParamAddress> SubParameterAddresses
        {
            get { return _SubParameterAddresses; }
            set { _SubParameterAddresses = value; }
        }

        /// <summary>
        /// Default-Wert des Param
        /// </summary>
        private long _Default;
        /// <summary>
        /// Default, RangeMin and RangeMax are long, so they hold negative values as well as the
        /// full unsigned 32-bit range. Nothing checks that Default lies within the limits or that
        /// RangeMin is not above RangeMax.
        /// </summary>
        public long Default
        {
            get { return _Default; }
            set { _Default = value; }
        }

        /// <summary>
        /// Minimum-Range-Value
        /// </summary>
        private long _RangeMin;
        public long RangeMin
        {
            get { return _RangeMin; }
            set { _RangeMin = value; }
        }

        /// <summary>
        /// Maximum-Range-Value
        /// </summary>
        private long _RangeMax;
        public long RangeMax
        {
            get { return _RangeMax; }
            set { _RangeMax = value; }
        }

        /// <summary>
        /// Liste der Texte
        /// </summary>
        private int _TextNumber;
        /// <summary>
        /// Holds only a number, not the texts themselves.
        /// </summary>
        public int TextNumber
        {
            get { return _TextNumber; }
            set { _TextNumber = value; }
        }

        /// <summary>
        /// UnitNumber
        /// </summary>
        private CPXIniUnitAddress _UnitAddress;
        /// <summary>
        /// Einheit des Parameters
        /// </summary>
        public CPXIniUnitAddress UnitAddress
        {
            get { return _UnitAddress; }
            set { _UnitAddress = value; }
        }

        /// <summary>
        /// Leaves every member at its default: Id 0, the numbers 0, references null and RangeType
        /// at its default enum value.
        /// </summary>
        public CPXIniParameter() { }
    }
}
