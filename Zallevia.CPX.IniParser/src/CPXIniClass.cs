/*
 * Names a class of parameter groups with its id and a Start/Stop pair of integers. The class only
 * stores these values and never checks that Start is at most Stop.
 */
namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Klassen von Parametergruppen (z.b. Device)
    /// </summary>
    public class CPXIniClass
    {
        private CPXIniText _Name;
        private int _Id;
        private int _Start;
        private int _Stop;

        public CPXIniText Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int Start
        {
            get { return _Start; }
            set { _Start = value; }
        }

        public int Stop
        {
            get { return _Stop; }
            set { _Stop = value; }
        }
    }
}
