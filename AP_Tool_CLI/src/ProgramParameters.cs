/*
 * Holds one command-line parameter as plain settable data: a name, lines of description, a list of
 * values each paired with a string array, and whether the parameter may be left out.
 */
using System;

namespace AP_Tool_CLI
{
    class ProgramParameters
    {
        public ProgramParameters() { }

        /// <summary>
        /// The arrays and list are stored by reference, so later changes to the caller's objects
        /// show through these properties.
        /// </summary>
        public ProgramParameters(string name, string[] description, 
            System.Collections.Generic.List<Tuple<string,string[]>> possible_values, bool is_optional)
        {
            this.param_name = name;
            this.param_description = description;
            this.param_values = possible_values;
            this.x_optional = is_optional;
        }

        public string param_name { get; set; }

        public string[] param_description { get; set; }

        public System.Collections.Generic.List<Tuple<string, string[]>> param_values { get; set; }

        public bool x_optional { get; set; }

    }
}
