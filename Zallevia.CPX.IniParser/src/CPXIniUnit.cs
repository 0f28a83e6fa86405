using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Contains unit info for unit address
    /// </summary>
    public class CPXIniUnitAddress
    {
        private CPXIniUnit unit;
        private int reserved;
        private int startByte;
        private int startBit;
        private int length;

        /// <summary>
        /// Arguments are stored as given. Nothing here checks that StartByte, StartBit or Length
        /// fit the process image.
        /// </summary>
        public CPXIniUnitAddress(CPXIniUnit Unit, int Reserved, int Byte, int Bit, int Length)
        {
            this.Unit = Unit;
            this.Reserved = Reserved;
            StartByte = Byte;
            StartBit = Bit;
            this.Length = Length;
        }

        /// <summary>
        /// Leaves Unit null and Reserved, StartByte, StartBit and Length at 0, so Unit must be set
        /// before it is dereferenced.
        /// </summary>
        public CPXIniUnitAddress()
        {
        }

        /// <summary>
        /// Unit reference
        /// </summary>
        public CPXIniUnit Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// Unit address reserved word
        /// </summary>
        public int Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }
        /// <summary>
        /// Unit start byte in process image
        /// </summary>
        public int StartByte
        {
            get { return startByte; }
            set { startByte = value; }
        }
        /// <summary>
        /// Unit start bit in process image
        /// </summary>
        public int StartBit
        {
            get { return startBit; }
            set { startBit = value; }
        }
        /// <summary>
        /// Unit data length
        /// </summary>
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
    }

    /// <summary>
    /// Contains unit information
    /// </summary>
    public class CPXIniUnit
    {
        private int id;
        private List<CPXIniUnitInfo> infos;

        /// <summary>
        /// Constructs a new unit object.
        /// </summary>
        public CPXIniUnit(int sectionId, List<CPXIniUnitInfo> infos)
        {
            // The list reference is kept as passed, not copied, so later changes to that list show
            // up in Infos. A null list stays null.
            Id = sectionId;
            Infos = infos;
        }

        /// <summary>
        /// Unit Id
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// List of unit informations
        /// </summary>
        public List<CPXIniUnitInfo> Infos
        {
            // Returns the stored list itself, so callers can change the unit's infos through it.
            get { return infos; }
            set { infos = value; }
        }
    }

    /// <summary>
    /// Contains additional unit information
    /// </summary>
    public class CPXIniUnitInfo
    {
        private int id;
        private int format;
        private int resolution;
        private int precision;
        private string unit;

        /// <summary>
        /// Creates a unit info with all relevant information
        /// </summary>
        /// <param name="id">Unit id</param>
        /// <param name="format">Unit format</param>
        /// <param name="resolution">Unit resolution</param>
        /// <param name="precision">Unit precision</param>
        /// <param name="unit">Unit name</param>
        public CPXIniUnitInfo(int id, int format, int resolution, int precision, string unit)
        {
            Id = id;
            Format = format;
            // Resolution is stored unchecked; nothing here keeps it within the -128 to 127 range
            // named on the property.
            Resolution = resolution;
            Precision = precision;
            Unit = unit;
        }

        /// <summary>
        /// Unit number of the attached module mostly 0
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Notation of process data
        /// </summary>
        public int Format
        {
            get { return format; }
            set { format = value; }
        }
        /// <summary>
        /// Number of exponens in scientific notation, -128 to 127
        /// </summary>
        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
        /// <summary>
        /// Count of decimal positions
        /// </summary>
        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }
        /// <summary>
        /// Real textual unit information
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }
    }
}
