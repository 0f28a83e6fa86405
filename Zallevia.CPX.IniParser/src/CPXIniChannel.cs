/*
 * Describes one local channel of the device: an id fixed at construction plus an optional text,
 * format and unit address. HasText and HasFormat are stored flags, while HasUnit is computed from
 * UnitAddress.
 */
namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Lokaler Kanal des Gerätes
    /// </summary>
    public class CPXIniChannel
    {
        private int _Id;
        public int Id
        {
          get { return _Id; }
          // The setter is private, so only the constructor assigns the id and it cannot change
          // afterwards.
          private set { _Id = value; }
        }

        public CPXIniChannel(int Id)
        {
            this.Id = Id;
        }

        /// <summary>
        /// Name des Kanals
        /// </summary>
        private bool _HasText = false;
        /// <summary>
        /// Raises the flag before storing the text. Assigning the Text property directly leaves
        /// HasText unchanged, so only this method keeps the two in step.
        /// </summary>
        public void SetText(CPXIniText Text)
        {
            HasText = true;
            this.Text = Text;
        }
        public bool HasText
        {
            get { return _HasText; }
            set { _HasText = value; }
        }

        public bool HasUnit
        {
            // True exactly when UnitAddress is non-null, so unlike the other two flags it cannot
            // disagree with its value.
            get { return !(UnitAddress == null); }
        }

        /// <summary>
        /// Format des Kanals
        /// </summary>
        private bool _HasFormat = false;
        /// <summary>
        /// Setting Format does not change this flag, so the flag and Format have to be set
        /// separately.
        /// </summary>
        public bool HasFormat
        {
            get { return _HasFormat; }
            set { _HasFormat = value; }
        }

        private CPXIniText _Text;
        private CPXIniParamFormat _Format;

        public CPXIniText Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public CPXIniParamFormat Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        private CPXIniUnitAddress _UnitAddress;

        public CPXIniUnitAddress UnitAddress
        {
            get { return _UnitAddress; }
            set { _UnitAddress = value; }
        }
    }
}
