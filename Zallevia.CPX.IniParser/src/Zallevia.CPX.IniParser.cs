/*
 * Parses a sectioned key=value text file into catalogue classes, system defaults, modules, the
 * CPIModules list, parameters, parameter texts, error texts, channels and units. A constructor
 * reads the whole stream once into InternalIniFile, which keeps lowercased IniSection objects
 * holding raw IniKey lines, and reads the required Catalog Version at once. Each of the remaining
 * collection properties is built on first access by its Get method, which walks the matching
 * sections and caches the result. Every key lookup goes through IniSection.ReadKey, which tries a
 * language-prefixed key such as gb_text before the plain key and returns an empty string for a
 * missing optional entry. Parameters and Channels resolve unit references through the Units
 * property, so building either of them builds the unit list first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Each lazy property assigns its field only after its Get method returns. An exception while
    /// building leaves the field null, and the next access parses again from the sections held in
    /// memory; the stream is not read again.
    /// </summary>
    public class CPXIniParser
    {
        #region private subclasses

        /// <summary>
        /// Holds every section of the file in file order. Section and key names are stored
        /// lowercased, and lookups lowercase the name they are given, so matching ignores case.
        /// </summary>
        private class InternalIniFile
        {
            private List<CPXIniParser.IniSection> sections;

            public InternalIniFile(System.IO.Stream iniFileStream)
            {
                sections = new List<IniSection>();

                try
                {
                    // The reader decodes with Windows code page 1252, which needs the provider
                    // registered in the static constructor. Closing the reader at the end of a
                    // successful read also closes the stream passed in, so a caller can't reuse
                    // that stream after construction.
                    System.IO.StreamReader file = new System.IO.StreamReader(iniFileStream, System.Text.Encoding.GetEncoding(1252));
                    // s is the section being filled. It stays null until the first header, so key
                    // lines must not appear before a header; otherwise adding to s fails and the
                    // whole read throws.
                    IniSection s = null;
                    string line;

                    while ((line = file.ReadLine()) != null)
                    {
                        // Only leading spaces are removed here; tabs and trailing whitespace stay
                        // on the line.
                        line = line.TrimStart(new char[] { ' ' });

                        if (line.StartsWith(";"))
                            continue;

                        // Everything from the first ';' on is cut, so a value can't contain a
                        // semicolon: 'Text=A;B' keeps the value 'A'.
                        int i = line.IndexOf(';');
                        if (i != -1)
                            line = line.Substring(0, i);

                        // A new header closes the section collected so far, and that section is
                        // added before the new one starts.
                        if (line.StartsWith("[") & line.EndsWith("]"))
                        {
                            if (s != null)
                                Sections.Add(s);
                            // Trim removes every leading and trailing bracket, so '[Module12]'
                            // gives 'module12' once IniSection lowercases it.
                            s = new IniSection(line.Trim(new char[] { '[', ']' }));
                        }
                        else if ((line.Length > 0) & line.Contains("="))
                        {
                            // Lines that are not comments, headers or key=value pairs, such as
                            // blank lines, are dropped. The key line is stored raw and is split
                            // later by IniKey.
                            s.Keys.Add(new IniKey(line));
                        }
                    }

                    // The last section has no header after it, so it is added here once the loop
                    // ends.
                    Sections.Add(s);
                    file.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            public List<CPXIniParser.IniSection> Sections
            {
                get { return sections; }
                set { sections = value; }
            }

            /// <summary>
            /// Finds the first section whose name equals the query lowercased, so 'Catalog' matches
            /// '[CATALOG]'. With duplicate headers only the first one is seen. This is used for
            /// sections the parser can't do without, so a miss throws instead of returning null.
            /// </summary>
            public IniSection GetSectionByString(string name)
            {
                IniSection section = sections.Find(s => s.Name == name.ToLower());

                if (section == null)
                    throw new Exception("Necessary section not found in given ini file: " + name);

                return section;
            }
        }

        /// <summary>
        /// A named group of key lines in file order. The name is lowercased once, in the
        /// constructor.
        /// </summary>
        private class IniSection
        {
            private List<IniKey> keys;
            private string name;

            public IniSection(string name)
            {
                this.name = name.ToLower();
                this.keys = new List<IniKey>();
            }

            public List<IniKey> Keys
            {
                get { return keys; }
                set { keys = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            /// <summary>
            /// Looks up a key by its exact lowercased name. With a language, the prefixed form is
            /// tried first and the plain key is the fallback: ReadKey("Text", "gb", false) checks
            /// 'gb_text', then 'text'. A key that is present but has an empty value also returns an
            /// empty string, so callers can't tell it from a missing optional key, and the numbered
            /// loops stop on either.
            /// </summary>
            public string ReadKey(string key, string preferredLanguage, bool optional)
            {
                key = key.ToLower();

                IniKey k = null;
                // The language prefix is not lowercased here. The values in languages are already
                // lowercase, which the match against the lowercased key names needs.
                if (preferredLanguage != null)
                    k = Keys.Find(x => x.Name == string.Format("{0}_{1}", preferredLanguage, key));

                if (k == null)
                    k = Keys.Find(x => x.Name == key);

                if (k != null)
                    return k.Value;

                // A missing required key throws, with the section name and the lowercased key in
                // the message. A missing optional key yields an empty string, never null.
                if (!optional)
                    throw new Exception("Section '" + Name + "' does not contain an entry for '" + key + "'.");
                return "";
            }
        }

        /// <summary>
        /// Stores one raw 'name=value' line. Name and Value split it again on each access at the
        /// first '=', so a value may itself contain '='.
        /// </summary>
        private class IniKey
        {
            private string raw;

            public IniKey(string raw)
            {
                this.raw = raw;
            }

            public string Name
            {
                // This is the text before the first '=', trimmed and lowercased: ' Gb_Text =
                // "Input"' gives 'gb_text'.
                get { return raw.Substring(0, raw.IndexOf("=")).Trim().ToLower(); }
            }

            public int Number
            {
                get { return Convert.ToInt32(Name.Substring(Name.IndexOf("(", Name.IndexOf(")")))); }
            }

            public string Value
            {
                // This is the text after the first '=', trimmed. Quotes are kept, and callers
                // strip them themselves.
                get { return raw.Substring(raw.IndexOf("=") + 1).Trim(); }
            }
        }

        #endregion

        /// <summary>
        /// These are the parsed sections shared by all the Get methods, set once by a constructor.
        /// </summary>
        private InternalIniFile iniFile;
        /// <summary>
        /// Each of these caches stays null until its property is first read.
        /// </summary>
        private CPXIniClassCollection catalog;
        private CPXIniSystem system;
        private List<CPXIniModule> modules;
        private List<CPXIniCPModule> _CPIModules;
        private CPXIniParameterCollection parameters;
        private List<CPXIniError> errortexts;
        private List<CPXIniChannel> channels;
        private List<CPXIniUnit> units;
        /// <summary>
        /// The order matters. languages[0], which is 'de', is the language probed to decide whether
        /// a numbered text entry exists in GetParameterTexts and GetErrorTexts.
        /// </summary>
        private readonly string[] languages = new string[] { "de", "gb" };
        /// <summary>
        /// When this is false, modules with a non-zero Status are left out of Modules.
        /// </summary>
        private bool developer;
        string version;

        static CPXIniParser()
        {
            // Code page 1252, in which the file is read, is served only once this provider is
            // registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Parses the whole stream at once, then reads the required Version key of the Catalog
        /// section; if either is missing, construction throws. Trim with a character set strips any
        /// of the characters ' ', '$', 'R', 'e', 'v', 'i', 's', 'o', 'n', ':' from both ends, not
        /// the literal word, so '$Revision: 1234 $' becomes '1234'.
        /// </summary>
        public CPXIniParser(Stream iniFileStream, bool developer)
        {
            this.iniFile = new InternalIniFile(iniFileStream);
            this.developer = developer;
            Version = iniFile.GetSectionByString("Catalog").ReadKey("Version", null, false).Trim(" $Revision:".ToCharArray());
        }

        /// <summary>
        /// Works like the stream constructor, but opens the file by path for reading.
        /// </summary>
        public CPXIniParser(String filePath, bool developer)
        {
            // This stream is closed when the constructor ends, whether or not reading succeeds.
            using System.IO.FileStream iniFileStream = System.IO.File.OpenRead(filePath);
            this.iniFile = new InternalIniFile(iniFileStream);
            this.developer = developer;
            Version = iniFile.GetSectionByString("Catalog").ReadKey("Version", null, false).Trim(" $Revision:".ToCharArray());
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Built once, from the CatalogMT section, by GetCatalgoue.
        /// </summary>
        public CPXIniClassCollection Catalog
        {
            get
            {
                if (catalog == null)
                    catalog = GetCatalgoue();

                return catalog;
            }
        }

        /// <summary>
        /// Needs a section named system; its SysParamDefaults, TraceDefaults and Trace entries are
        /// optional.
        /// </summary>
        public CPXIniSystem CpxSystem
        {
            get
            {
                if (system == null)
                    system = GetSystem();

                return system;
            }
        }

        /// <summary>
        /// Only module sections with numeric ids below 1000 appear here; ids 1000 to 1999 go to
        /// CPIModules.
        /// </summary>
        public List<CPXIniModule> Modules
        {
            get
            {
                if (modules == null)
                {
                    modules = GetModules();
                }

                return modules;
            }
        }

        /// <summary>
        /// Built once by GetCPIModules. Ids here are renumbered from 0.
        /// </summary>
        public List<CPXIniCPModule> CPIModules
        {
            get
            {
                if (_CPIModules == null)
                {
                    _CPIModules = GetCPIModules();
                }

                return _CPIModules;
            }
        }

        public CPXIniParameterCollection Parameters
        {
            get
            {
                if (parameters == null)
                {
                    // The collection is assigned only once it is filled. All four parameter
                    // groups and the texts are built in one go.
                    CPXIniParameterCollection collection = new CPXIniParameterCollection();
                    collection.Items = GetParameters(CPXIniParameterGroup.Param);
                    collection.ItemsS = GetParameters(CPXIniParameterGroup.ParamS);
                    collection.ItemsC = GetParameters(CPXIniParameterGroup.ParamC);
                    collection.ItemsT = GetParameters(CPXIniParameterGroup.ParamT);
                    collection.Texts = GetParameterTexts();
                    parameters = collection;
                }

                return parameters;
            }
        }

        public List<CPXIniChannel> Channels
        {
            get
            {
                if (channels == null)
                {
                    channels = GetChannels();
                }

                return channels;
            }
        }

        /// <summary>
        /// Parameters and Channels read this property while they parse their Unit entries, so
        /// whichever of them is built first also builds the unit list.
        /// </summary>
        public List<CPXIniUnit> Units
        {
            get
            {
                if (units == null)
                {
                    units = GetUnits();
                }

                return units;
            }
        }

        /// <summary>
        /// Only ids 0 to 499 are scanned, so error texts numbered 500 or higher are not read.
        /// </summary>
        public List<CPXIniError> ErrorCodes
        {
            get
            {
                if (errortexts == null)
                {
                    errortexts = GetErrorTexts(0, 500);
                }

                return errortexts;
            }
        }

        /// <summary>
        /// Reads Class(0), Class(1), ... from CatalogMT, each in the form 'start, stop, "name"' per
        /// language. The first index that is missing in a language, or has fewer than three comma
        /// fields, ends the list. Classes must therefore be numbered without gaps from 0, and a
        /// failing class is dropped even if its first language was read. For example, 'Class(2)=16,
        /// 31, "Analog"' with no prefixed keys gives Id 2, Start 16, Stop 31 and the name Analog in
        /// both languages.
        /// </summary>
        private CPXIniClassCollection GetCatalgoue()
        {
            string value = "";
            CPXIniClassCollection classCollection = new CPXIniClassCollection();
            CPXIniParser.IniSection s = iniFile.GetSectionByString("CatalogMT");

            classCollection.Classes = new List<CPXIniClass>();

            for (int i = 0; ; i++)
            {
                CPXIniClass iniClass = new CPXIniClass();
                iniClass.Name = new CPXIniText();
                iniClass.Id = i;

                try
                {
                    foreach (string language in languages)
                    {
                        value = s.ReadKey(string.Format("Class({0})", i), language, false);
                        // The third comma field is the name; its outer quotes are trimmed after
                        // the spaces.
                        iniClass.Name.Add(language, value.Split(new char[] { ',' })[2].Trim().Trim(new char[] { '\"' }));
                    }
                }
                catch
                {
                    break;
                }

                // Start and Stop come from the value of the last language read, gb. They are
                // parsed outside the try, so a non-numeric bound throws out of the method instead
                // of ending the list.
                iniClass.Start = Convert.ToInt32(value.Split(',')[0].Trim());
                iniClass.Stop = Convert.ToInt32(value.Split(',')[1].Trim());
                classCollection.Classes.Add(iniClass);
            }

            return classCollection;
        }

        /// <summary>
        /// Reads the system section. The default lists are space-separated hexadecimal bytes, so
        /// 'SysParamDefaults=00 1F A0' gives {0x00, 0x1F, 0xA0}, and a missing key gives an empty
        /// array. Trace entries become addresses in the ParamT group.
        /// </summary>
        private CPXIniSystem GetSystem()
        {
            CPXIniSystem system = new CPXIniSystem();
            List<CPXIniParamAddress> list = new List<CPXIniParamAddress>();
            CPXIniParser.IniSection s = iniFile.GetSectionByString("system");
            string v = s.ReadKey("SysParamDefaults", null, true);
            string[] array = v.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            system.SystemParamDefaults = array.Select(x => Convert.ToByte(x, 16)).ToArray<byte>();

            v = s.ReadKey("TraceDefaults", null, true);
            array = v.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            system.TraceParamDefaults = array.Select(x => Convert.ToByte(x, 16)).ToArray<byte>();

            // Numbering starts at 1 and the first missing index ends the list. An entry with fewer
            // than four fields, or with a field that is not an integer, throws with the entry's
            // name.
            for (int i = 1; ; i++)
            {
                try
                {
                    v = s.ReadKey("Trace(" + i + ")", null, true);

                    if (v == "")
                    {
                        break;
                    }

                    array = v.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    list.Add(new CPXIniParamAddress(CPXIniParameterGroup.ParamT, Convert.ToInt32(array[0].Trim()), Convert.ToInt32(array[1].Trim()), Convert.ToInt32(array[2].Trim()), Convert.ToInt32(array[3].Trim())));
                }
                catch
                {
                    throw new Exception("Malformed entry 'Trace(" + i + ")' in section '" + s.Name + "'.");
                }
            }

            system.TraceParameters = list;
            return system;
        }

        /// <summary>
        /// Builds one CPXIniModule per section named module plus a number below 1000, in file
        /// order. Sections are skipped if they are named modulex, have a non-numeric suffix, have a
        /// non-zero Status while developer is false, or are obsolete at version 4.21 or earlier.
        /// Most keys are optional: numbers default to -1 and text defaults to an empty string. Text
        /// is required in every language.
        /// </summary>
        private List<CPXIniModule> GetModules()
        {
            List<CPXIniModule> list = new List<CPXIniModule>();

            foreach (CPXIniParser.IniSection s in iniFile.Sections.FindAll(section => section.Name.StartsWith("module")))
            {
                CPXIniModule module = new CPXIniModule();

                if (s.Name == "modulex")
                    continue;

                try
                {
                    // The suffix after 'module' must parse as an integer: 'module23' gives 23.
                    // Otherwise the section is skipped without an error.
                    module.Id = Convert.ToInt32(s.Name.Substring("module".Length));
                }
                catch
                {
                    continue;
                }

                // Ids from 1000 up are left to GetCPIModules.
                if (module.Id >= 1000)
                    continue;

                string value = s.ReadKey("Status", null, true);
                module.Status = value == "" ? 0 : Convert.ToInt32(value);
                // Status defaults to 0, and only developer mode keeps modules whose Status is set.
                if (!developer && module.Status != 0)
                    continue;

                value = s.ReadKey("Obsolete", null, true);
                if (value != "")
                {
                    // System.Version needs at least major.minor and compares the parts as numbers.
                    // So '4.3' is lower than '4.21' and is skipped, while '4.22' is kept with
                    // Obsolete set. A value it can't parse throws.
                    module.Obsolete = new System.Version(value);
                    if (module.Obsolete <= new System.Version("4.21"))
                        continue;
                }

                module.Text = new CPXIniText();
                module.Type = new CPXIniText();
                module.Description = new CPXIniText();
                value = s.ReadKey("Code", null, true);
                // Code, Subcode, Class and ParamBytes use -1 when their key is missing.
                module.Code = Convert.ToInt32(value == "" ? "-1" : value);

                foreach (string v in languages)
                {
                    // Type and Description are optional per language, and Text is required. Each
                    // may come from a language-prefixed key or the shared plain key, and
                    // surrounding quotes are trimmed.
                    module.Type.Add(v, value = s.ReadKey("Type", v, true).Trim('\"'));
                    module.Text.Add(v, s.ReadKey("Text", v, false).Trim('\"'));
                    module.Description.Add(v, s.ReadKey("Description", v, true).Trim(new char[] { '\"' }));
                }

                value = s.ReadKey("Subcode", null, true);
                module.Subcode = Convert.ToInt32(value == "" ? "-1" : value);
                module.OrderCode = s.ReadKey("Ordercode", null, true).Trim(new char[] { '"' });
                module.OrderText = s.ReadKey("Ordertext", null, true).Trim(new char[] { '"' });
                module.PartNumber = s.ReadKey("TN", null, true).Trim(new char[] { '"' });
                // The plain Bitmap key is always added first, as an empty string if it is missing.
                // Bitmap(1), Bitmap(2), ... follow until the first missing index.
                module.Bitmaps = new List<string>();
                module.Bitmaps.Add(s.ReadKey("Bitmap", null, true).Trim(new char[] { '"' }));
                int index = 1;

                while (true)
                {
                    value = s.ReadKey("Bitmap(" + index + ")", null, true).Trim(new char[] { '"' });

                    if (value == "")
                    {
                        break;
                    }

                    module.Bitmaps.Add(value);
                    index++;
                }

                value = s.ReadKey("Class", null, true);
                module.ClassID = Convert.ToInt32(value == "" ? "-1" : value);
                module.Channels = new List<CPXIniModuleChannel>();
                index = 1;

                // Channels(n) lines have the form '"name", a, b, c, d'. When Channels(1) is
                // missing, a placeholder named '-' with four zeros is used, so every kept module
                // has at least one channel. At later indices, a missing entry ends the list.
                while (true)
                {
                    string v = s.ReadKey("Channels(" + index + ")", "gb", true);

                    if (v == "")
                    {
                        if (index != 1)
                        {
                            break;
                        }

                        v = "\"-\", 0, 0, 0, 0";
                    }

                    // A line that doesn't start with a quote throws an exception with no message.
                    if (!v.StartsWith("\""))
                        throw new Exception();

                    string gbLine = v;
                    CPXIniText text = new CPXIniText();
                    // The name runs from after the opening quote to the first '",'. Skipping its
                    // length plus 3 drops the opening quote, the name, the closing quote and the
                    // comma. For '"In 0-7", 8, 0, 1, 2' the name is 'In 0-7' and the rest is ' 8,
                    // 0, 1, 2'.
                    string channelText = v.Substring(1, v.IndexOf("\",") - 1);
                    v = v.Substring(channelText.Length + 3);
                    text.Add("gb", channelText.Trim());
                    // The de line falls back to the plain key and then to the gb line. The four
                    // numbers are taken from whichever line was read for de, not from the gb line.
                    v = s.ReadKey("Channels(" + index + ")", "de", true);
                    if (v == "")
                        v = gbLine;
                    channelText = v.Substring(1, v.IndexOf("\",") - 1);
                    v = v.Substring(channelText.Length + 3);
                    text.Add("de", channelText.Trim());
                    string[] array = v.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    module.Channels.Add(new CPXIniModuleChannel(text, Convert.ToInt32(array[0].Trim()), Convert.ToInt32(array[1].Trim()), Convert.ToInt32(array[2].Trim()), Convert.ToInt32(array[3].Trim())));
                    index++;
                }

                module.AdditionalChannelInfo = new List<CPXIniModuleChannelAddress>();
                index = 0;

                // Channel(n), singular, holds one integer per entry. Indices are read in a
                // contiguous run from 0 and again from 128, so entries between the first gap and
                // 127 are not read.
                while (true)
                {
                    value = s.ReadKey("Channel(" + index + ")", null, true);

                    if (value == "")
                    {
                        break;
                    }

                    module.AdditionalChannelInfo.Add(new CPXIniModuleChannelAddress(index, Convert.ToInt32(value.Trim())));
                    index++;
                }

                for (index = 128; ; index++)
                {
                    value = s.ReadKey("Channel(" + index + ")", null, true);

                    if (value == "")
                    {
                        break;
                    }

                    module.AdditionalChannelInfo.Add(new CPXIniModuleChannelAddress(index, Convert.ToInt32(value.Trim())));
                }

                value = s.ReadKey("ParamBytes", null, true);
                module.ParamBytes = Convert.ToInt32(value == "" ? "-1" : value);
                // ParamDefaults are space-separated hex bytes. When ParamBytes is set, the array
                // has that length and unlisted bytes stay zero, so ParamBytes=4 with '01 02' gives
                // {1, 2, 0, 0}. More defaults than ParamBytes overrun the array and throw. Without
                // ParamBytes, the array is exactly as long as the list.
                value = s.ReadKey("ParamDefaults", null, true);
                string[] parts = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                if (module.ParamBytes < 0)
                {
                    module.ParamDefaults = new byte[parts.Length];
                }
                else
                {
                    module.ParamDefaults = new byte[module.ParamBytes];
                }

                for (int i = 0; i < parts.Length; i++)
                {
                    module.ParamDefaults[i] = Convert.ToByte(parts[i], 16);
                }

                // Param(n) and ReadOnly(n) entries need five integers and are tagged with the
                // Param group; SysParam(n) entries need four and are tagged ParamS. Each list
                // starts at 1 and ends at the first missing index, and a malformed entry throws
                // with its name.
                module.ParamAddresses = new List<CPXIniParamAddress>();
                index = 1;

                while (true)
                {
                    try
                    {
                        value = s.ReadKey("Param(" + index + ")", null, true);
                        if (value == "")
                        {
                            break;
                        }

                        parts = value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        module.ParamAddresses.Add(new CPXIniParamAddress(CPXIniParameterGroup.Param, Convert.ToInt32(parts[0].Trim()), Convert.ToInt32(parts[1].Trim()), Convert.ToInt32(parts[2].Trim()), Convert.ToInt32(parts[3].Trim()), Convert.ToInt32(parts[4].Trim())));
                    }
                    catch
                    {
                        throw new Exception("Malformed entry 'Param(" + index + ")' in section '" + s.Name + "'.");
                    }

                    index++;
                }

                module.ReadOnlyParamAddresses = new List<CPXIniParamAddress>();
                index = 1;
                while (true)
                {
                    try
                    {
                        value = s.ReadKey("ReadOnly(" + index + ")", null, true);

                        if (value == "")
                        {
                            break;
                        }

                        parts = value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        module.ReadOnlyParamAddresses.Add(new CPXIniParamAddress(CPXIniParameterGroup.Param, Convert.ToInt32(parts[0].Trim()), Convert.ToInt32(parts[1].Trim()), Convert.ToInt32(parts[2].Trim()), Convert.ToInt32(parts[3].Trim()), Convert.ToInt32(parts[4].Trim())));
                    }
                    catch
                    {
                        throw new Exception("Malformed entry 'ReadOnly(" + index + ")' in section '" + s.Name + "'.");
                    }

                    index++;
                }

                module.SysParamAddresses = new List<CPXIniParamAddress>();
                index = 1;

                while (true)
                {
                    try
                    {
                        value = s.ReadKey("SysParam(" + index + ")", null, true);
                        if (value == "")
                        {
                            break;
                        }

                        parts = value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        module.SysParamAddresses.Add(new CPXIniParamAddress(CPXIniParameterGroup.ParamS, Convert.ToInt32(parts[0].Trim()), Convert.ToInt32(parts[1].Trim()), Convert.ToInt32(parts[2].Trim()), Convert.ToInt32(parts[3].Trim())));
                    }
                    catch
                    {
                        throw new Exception("Malformed entry 'SysParam(" + index + ")' in section '" + s.Name + "'.");
                    }

                    index++;
                }

                list.Add(module);
            }
            return list;
        }

        /// <summary>
        /// Builds the CP module list from module sections numbered 1000 to 1999, storing the id
        /// minus 1000, so 'module1003' becomes Id 3. Text is required in each language. Id 0
        /// carries only its text; every other entry also needs Channels(1) and may list Param(n)
        /// addresses. Status and Obsolete filter nothing here, and Obsolete is only stored.
        /// </summary>
        private List<CPXIniCPModule> GetCPIModules()
        {
            List<CPXIniCPModule> list = new List<CPXIniCPModule>();
            foreach (CPXIniParser.IniSection s in iniFile.Sections.FindAll(section => section.Name.StartsWith("module")))
            {
                CPXIniCPModule module = new CPXIniCPModule();
                try
                {
                    module.Id = Convert.ToInt32(s.Name.Substring("module".Length));
                }
                catch
                {
                    continue;
                }

                if (module.Id < 1000)
                {
                    continue;
                }

                if (module.Id > 1999)
                {
                    continue;
                }

                module.Id -= 1000;
                module.Text = new CPXIniText();
                foreach (String v in languages)
                {
                    module.Text.Add(v, s.ReadKey("Text", v, false).Trim(new char[] { '"' }));
                }

                if (module.Id == 0)
                {
                    list.Add(module);
                    continue;
                }

                string value = s.ReadKey("Obsolete", null, true);
                if (value != "")
                    module.Obsolete = new System.Version(value);

                // Channels(1) is required and is parsed like a module channel line, but with no
                // placeholder and no fallback to the gb line. A missing entry throws, and the de
                // lookup must find a de-prefixed or plain key. The four numbers come from the de
                // line.
                string line = s.ReadKey("Channels(1)", "gb", true);
                if (!line.StartsWith("\""))
                    throw new Exception();

                CPXIniText channelName = new CPXIniText();
                string channelText = line.Substring(1, line.IndexOf("\",") - 1);
                line = line.Substring(channelText.Length + 3);
                channelName.Add("gb", channelText.Trim());
                line = s.ReadKey("Channels(1)", "de", true);
                channelText = line.Substring(1, line.IndexOf("\",") - 1);
                line = line.Substring(channelText.Length + 3);
                channelName.Add("de", channelText.Trim());
                string[] array = line.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                module.Channel = new CPXIniModuleChannel(channelName, Convert.ToInt32(array[0].Trim()), Convert.ToInt32(array[1].Trim()), Convert.ToInt32(array[2].Trim()), Convert.ToInt32(array[3].Trim()));
                module.ParamAddresses = new List<CPXIniParamAddress>();
                int index = 1;

                while (true)
                {
                    try
                    {
                        string entry = s.ReadKey("Param(" + index + ")", null, true);
                        if (entry == "")
                        {
                            break;
                        }

                        array = entry.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // Each entry needs five integers, read from Param(1) up to the first
                        // missing index.
                        module.ParamAddresses.Add(new CPXIniParamAddress(CPXIniParameterGroup.Param, Convert.ToInt32(array[0].Trim()), Convert.ToInt32(array[1].Trim()), Convert.ToInt32(array[2].Trim()), Convert.ToInt32(array[3].Trim()), Convert.ToInt32(array[4].Trim())));
                    }
                    catch
                    {
                        throw new Exception("Malformed entry 'Param(" + index + ")' in section '" + s.Name + "'.");
                    }

                    index++;
                }

                list.Add(module);
            }
            return list;
        }

        /// <summary>
        /// Builds the parameters of one group from sections named by a prefix plus a numeric id:
        /// param for Param, params for ParamS, paramt for ParamT and paramc for ParamC. So
        /// 'ParamS12' becomes Id 12 in ParamS. Text in each language and Format are required;
        /// Param(n) sub-addresses, Range, Unit and PrmText are optional.
        /// </summary>
        private List<CPXIniParameter> GetParameters(CPXIniParameterGroup group)
        {
            IEnumerable<CPXIniParser.IniSection> sections;
            string sectionPrefix;
            switch (group)
            {
                case CPXIniParameterGroup.Param:
                    sections = iniFile.Sections.FindAll(delegate(CPXIniParser.IniSection s)
                    {
                        // The longer prefixes are excluded first, because 'params5' also starts
                        // with 'param'.
                        if (s.Name.StartsWith("params") | s.Name.StartsWith("paramt") | s.Name.StartsWith("paramc")) return false;
                        else if (s.Name.StartsWith("param")) return true;
                        else return false;
                    });
                    sectionPrefix = "param";
                    break;
                case CPXIniParameterGroup.ParamS:
                    sections = iniFile.Sections.FindAll(s => s.Name.StartsWith("params"));
                    sectionPrefix = "params";
                    break;
                case CPXIniParameterGroup.ParamT:
                    sections = iniFile.Sections.FindAll(s => s.Name.StartsWith("paramt"));
                    sectionPrefix = "paramt";
                    break;
                case CPXIniParameterGroup.ParamC:
                    sections = iniFile.Sections.FindAll(s => s.Name.StartsWith("paramc"));
                    sectionPrefix = "paramc";
                    break;
                default:
                    // Any other group value falls back to the plain Param selection.
                    sections = iniFile.Sections.FindAll(delegate(CPXIniParser.IniSection s)
                    {
                        if (s.Name.StartsWith("params") | s.Name.StartsWith("paramt") | s.Name.StartsWith("paramc")) return false;
                        else if (s.Name.StartsWith("param")) return true;
                        else return false;
                    });
                    sectionPrefix = "param";
                    break;
            }
            List<CPXIniParameter> list = new List<CPXIniParameter>();
            foreach (CPXIniParser.IniSection s in sections)
            {
                CPXIniParameter item = new CPXIniParameter();
                item.Text = new CPXIniText();

                try
                {
                    item.Id = Convert.ToInt32(s.Name.Substring(sectionPrefix.Length));
                }
                catch
                {
                    continue;
                }

                foreach (string v in languages)
                {
                    item.Text.Add(v, s.ReadKey("Text", v, false).Trim(new char[] { '\"' }));
                }

                // Format must be an integer, which is cast to CPXIniParamFormat.
                item.Format = (CPXIniParamFormat)Convert.ToInt32(s.ReadKey("Format", null, false));
                item.SubParameterAddresses = new List<CPXIniParamAddress>();
                int index = 1;

                while (true)
                {
                    try
                    {
                        string text = s.ReadKey("Param(" + index + ")", null, true);

                        if (text == "")
                        {
                            break;
                        }

                        string[] array = text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        item.SubParameterAddresses.Add(new CPXIniParamAddress(CPXIniParameterGroup.Param, Convert.ToInt32(array[0].Trim()), Convert.ToInt32(array[1].Trim()), Convert.ToInt32(array[2].Trim()), Convert.ToInt32(array[3].Trim()), Convert.ToInt32(array[4].Trim())));
                    }
                    catch
                    {
                        throw new Exception("Malformed entry 'Param(" + index + ")' in section '" + s.Name + "'.");
                    }

                    index++;
                }

                try
                {
                    // A missing Range gives ModuleBased with no default, and a single number such
                    // as '3' gives ModuleBased with Default 3. The form 'default min-max' gives
                    // ParameterBased, so '5 0-100' yields Default 5, RangeMin 0 and RangeMax 100.
                    // In '0 -10-10' the negative minimum is kept by splitting at the last '-',
                    // giving -10 and 10. Any parse failure is reported as a Range error for the
                    // section.
                    string text = s.ReadKey("Range", null, true);
                    if (text == "")
                    {
                        item.RangeType = CPXIniParamRangeType.ModuleBased;
                    }
                    else
                    {
                        text = text.Trim();
                        if (text.Contains("-"))
                        {
                            item.RangeType = CPXIniParamRangeType.ParameterBased;
                            item.Default = Convert.ToInt64(text.Substring(0, text.IndexOf(' ')));
                            text = text.Substring(text.IndexOf(' ')).Trim();
                            if (text.StartsWith("-"))
                            {
                                item.RangeMin = Convert.ToInt64(text.Substring(0, text.LastIndexOf('-')));
                                item.RangeMax = Convert.ToInt64(text.Substring(text.LastIndexOf('-') + 1));
                            }
                            else
                            {
                                string[] array = text.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                item.RangeMin = Convert.ToInt64(array[0].Trim());
                                item.RangeMax = Convert.ToInt64(array[1].Trim());
                            }
                        }
                        else
                        {
                            item.RangeType = CPXIniParamRangeType.ModuleBased;
                            item.Default = Convert.ToInt64(text);
                        }
                    }
                }
                catch
                {
                    throw new Exception("Parsing error in 'Range' of '" + s.Name + "'.");
                }

                try
                {
                    // Unit has the form 'unitId, a, b, c, d'. The unit is looked up in Units,
                    // which builds the unit list on first use, and an id with no matching unit
                    // section gives a null unit inside the address. Fewer than five fields, or a
                    // field that is not an integer, throws a Unit error.
                    string text = s.ReadKey("Unit", null, true);
                    if (text != "")
                    {
                        string[] unitFields = text.Split(',');
                        if (text != "")
                            item.UnitAddress = new CPXIniUnitAddress(Units.Find(u => u.Id == Convert.ToInt32(unitFields[0])), Convert.ToInt32(unitFields[1]), Convert.ToInt32(unitFields[2]), Convert.ToInt32(unitFields[3]), Convert.ToInt32(unitFields[4]));
                    }
                }
                catch
                {
                    throw new Exception("Parsing error in 'Unit' of '" + s.Name + "'.");
                }

                // PrmText holds an integer text number, and is -1 when absent.
                string prmText = s.ReadKey("PrmText", null, true);
                if (prmText == "")
                    item.TextNumber = -1;
                else
                    item.TextNumber = Convert.ToInt32(prmText);

                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Builds one text list per prmtext section with a numeric suffix, so 'prmtext3' gets Id 3.
        /// It first scans Text(0), Text(1), ... using the de or plain key to find which indices
        /// exist. It then reads every language for those indices.
        /// </summary>
        private List<CPXIniParamText> GetParameterTexts()
        {
            List<CPXIniParamText> list = new List<CPXIniParamText>();

            foreach (CPXIniParser.IniSection s in iniFile.Sections.FindAll(section => section.Name.StartsWith("prmtext")))
            {
                int missingInRow = 0;
                CPXIniParamText paramText = new CPXIniParamText();

                try
                {
                    // 'PrmText' and the stored lowercased 'prmtext' have the same length, so the
                    // suffix cut lines up.
                    paramText.Id = Convert.ToInt32(s.Name.Substring("PrmText".Length));
                }
                catch
                {
                    continue;
                }

                List<uint> textIndices = new List<uint>();

                // Gaps are tolerated: up to five missing indices in a row are skipped, the sixth
                // ends the scan, and each found text resets the count. With texts at 0 and 6 both
                // are found. With texts at 0 and 7, the sixth miss at index 6 stops the scan
                // before 7.
                for (uint textIndex = 0; ; textIndex += 1)
                {
                    string text = s.ReadKey("Text(" + textIndex + ")", languages[0], true);

                    if (text == "")
                    {
                        if (missingInRow++ < 5)
                        {
                            continue;
                        }

                        break;
                    }

                    textIndices.Add(textIndex);
                    missingInRow = 0;
                }

                paramText.Items = new List<CPXIniParamTextEntry>();
                foreach (uint textIndex in textIndices)
                {
                    CPXIniText iniText = new CPXIniText();
                    foreach (string v in languages)
                    {
                        // Every found index must also resolve for gb, through a gb_ key or the
                        // plain key, because this read is required and throws otherwise.
                        iniText.Add(v, s.ReadKey("Text(" + textIndex + ")", v, false).Trim(new char[] { '"' }));
                    }

                    paramText.Items.Add(new CPXIniParamTextEntry(textIndex, iniText));
                }

                list.Add(paramText);
            }

            return list;
        }

        /// <summary>
        /// Reads the required errorcodes section and collects each Text(i), for i from start up to
        /// stop - 1, whose de or plain key exists. Gaps are allowed because the whole range is
        /// scanned. For each id found, all languages are required, and quotes are trimmed.
        /// </summary>
        private List<CPXIniError> GetErrorTexts(int start, int stop)
        {
            List<CPXIniError> list = new List<CPXIniError>();
            CPXIniParser.IniSection s = iniFile.GetSectionByString("errorcodes");

            for (int i = start; i < stop; i++)
            {
                string text = s.ReadKey("Text(" + i + ")", languages[0], true);

                if (text != "")
                {
                    CPXIniError item = new CPXIniError();
                    item.Id = i;
                    item.Messages = new CPXIniText();
                    for (int j = 0; j < languages.Length; j++)
                    {
                        item.Messages[languages[j]] = s.ReadKey("Text(" + i + ")", languages[j], false).Trim(new char[] { '"' });
                    }

                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Builds one CPXIniChannel per channel section with a numeric suffix, so 'channel5'
        /// becomes id 5. Unit, Text and Format are optional. A malformed Unit or Format value is
        /// not caught here and propagates as a conversion or parse exception.
        /// </summary>
        private List<CPXIniChannel> GetChannels()
        {
            string value;
            List<CPXIniChannel> list = new List<CPXIniChannel>();
            foreach (CPXIniParser.IniSection s in iniFile.Sections.FindAll(section => section.Name.StartsWith("channel")))
            {
                int id;

                try
                {
                    id = Convert.ToInt32(s.Name.Substring("Channel".Length));
                }
                catch
                {
                    continue;
                }

                CPXIniChannel channel = new CPXIniChannel(id);

                // Unit has the same 'unitId, a, b, c, d' form as in parameters and resolves the
                // unit through Units. A missing key leaves UnitAddress unset.
                value = s.ReadKey("Unit", null, true);
                string[] unitFields = value.Split(',');
                if (value != "")
                    channel.UnitAddress = new CPXIniUnitAddress(Units.Find(u => u.Id == Convert.ToInt32(unitFields[0])), Convert.ToInt32(unitFields[1]), Convert.ToInt32(unitFields[2]), Convert.ToInt32(unitFields[3]), Convert.ToInt32(unitFields[4]));

                // The gb or plain Text only decides whether any text exists. After that, each
                // language is required, trimmed, unquoted and passed to SetText.
                value = s.ReadKey("Text", "gb", true);
                if (value != "")
                {
                    CPXIniText txt = new CPXIniText();
                    foreach (String v in languages)
                        txt.Add(v, s.ReadKey("Text", v, false).Trim().Trim("\"".ToCharArray()));
                    channel.SetText(txt);
                }
                // HasFormat records that a Format key was present; without one, Format stays at
                // its default.
                value = s.ReadKey("Format", null, true);
                if (value != "")
                {
                    channel.Format = (CPXIniParamFormat)System.Int32.Parse(value);
                    channel.HasFormat = true;
                }
                list.Add(channel);
            }
            return list;
        }

        /// <summary>
        /// Builds one CPXIniUnit per unit section with a numeric suffix. Unit(0), Unit(1), ... are
        /// read until the first missing index. Each holds three integers and a quoted name, so
        /// 'Unit(0)=1, 0, 3, "mm"' gives 1, 0, 3 and the name mm under this section's unit id.
        /// </summary>
        private List<CPXIniUnit> GetUnits()
        {
            string line;
            int unitId;
            List<CPXIniUnit> list = new List<CPXIniUnit>();
            foreach (CPXIniParser.IniSection s in iniFile.Sections.FindAll(section => section.Name.StartsWith("unit")))
            {
                try
                {
                    unitId = Convert.ToInt32(s.Name.Substring("Unit".Length));
                }
                catch
                {
                    continue;
                }

                List<CPXIniUnitInfo> unitInfos = new List<CPXIniUnitInfo>();
                int i = 0;

                while (true)
                {
                    line = s.ReadKey("Unit(" + i + ")", null, true);

                    if (line == "")
                    {
                        break;
                    }

                    string[] array = line.Split(',');
                    // Convert.ToInt32 accepts the spaces around each field, while the name is
                    // trimmed and unquoted explicitly. An entry with fewer than four fields throws
                    // out of the method.
                    unitInfos.Add(new CPXIniUnitInfo(unitId, Convert.ToInt32(array[0]), Convert.ToInt32(array[1]), Convert.ToInt32(array[2]), array[3].Trim().Trim("\"".ToCharArray())));

                    i++;
                }

                list.Add(new CPXIniUnit(unitId, unitInfos));
            }
            return list;
        }
    }
}
