/*
 * Holds one module entry as plain settable properties: a numeric id, a text, a channel, a list of
 * parameter addresses and an obsolete version. No property checks or copies its value, so an
 * assigned list stays shared by reference with whoever assigned it.
 */
using System;
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
    public class CPXIniCPModule
    {
        private int _Id;
        /// <summary>
        /// Id des Moduls
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private CPXIniText _Text;
        public CPXIniText Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        private CPXIniModuleChannel _Channel;
        /// <summary>
        /// Kanäle
        /// </summary>
        public CPXIniModuleChannel Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }

        private List<CPXIniParamAddress> _ParamAddresses;
        public List<CPXIniParamAddress> ParamAddresses
        {
            get { return _ParamAddresses; }
            set { _ParamAddresses = value; }
        }

        private Version _Obsolete;
        public Version Obsolete
        {
            get { return _Obsolete; }
            set { _Obsolete = value; }
        }

        public override string ToString()
        {
            // Display text comes from Text, so Text must be assigned first; a null Text makes this
            // call throw a NullReferenceException.
            return Text.ToString();
        }
    }
}
