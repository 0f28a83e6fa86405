/*
 * Groups a list of text entries under one numeric id. Items is a plain reference that stays null
 * until it is assigned.
 */
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
    public class CPXIniParamText
    {
        private int _Id;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private List<CPXIniParamTextEntry> _Items;

        public List<CPXIniParamTextEntry> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }
                
    }
}
