/*
 * Holds the catalog description of a module (id, type, text, bitmap, behaviour and system), built
 * from boolean flags or from a parsed CPXIniModule through FromIniItem.
 */
namespace Zallevia.CPX.IniParser
{
    /// <summary>
    /// Contains a module info.
    /// </summary>
    public class CPXModuleInfo
    {
        private int catalogId;
        private CPXIniText type;
        private CPXIniText text;
        private string bitmap;
        private CPXModuleBehaviour behaviour;
        private CPXModuleSystem system;

        /// <summary>
        /// Creates a new CPXMOduleInfo instance.
        /// </summary>
        public CPXModuleInfo()
        {
            // Text and Type start as empty CPXIniText objects rather than null; Behaviour and
            // System keep their default enum values.
            Text = new CPXIniText();
            Type = new CPXIniText();
        }

        public CPXModuleInfo(bool IsSgl, bool IsDbl, bool IsDblSub, bool IsCPX, bool IsMPX)
        {
            // The flags are checked in order, so a later true flag overrides an earlier one: with
            // IsSgl and IsDbl both true, Behaviour ends as Dbl. If no flag is true, Behaviour
            // keeps its default.
            if (IsSgl)
                Behaviour = CPXModuleBehaviour.Sgl;
            if (IsDbl)
                Behaviour = CPXModuleBehaviour.Dbl;
            if (IsDblSub)
                Behaviour = CPXModuleBehaviour.DblSub;

            // MPX overrides CPX when both are true. If neither is true, System keeps its default.
            if (IsCPX)
                this.System = CPXModuleSystem.CPX;
            if (IsMPX)
                this.System = CPXModuleSystem.MPX;

            Text = new CPXIniText();
            Type = new CPXIniText();
        }

        public static CPXModuleInfo FromIniItem(CPXIniModule iniModule)
        {
            // Behaviour is always Sgl here, whatever the module holds. Only the first bitmap is
            // taken, so iniModule must have at least one Bitmaps entry.
            return new CPXModuleInfo
            {
                Behaviour = CPXModuleBehaviour.Sgl,
                Bitmap = iniModule.Bitmaps[0],
                CatalogId = iniModule.Id,
                Type = iniModule.Type,
                Text = iniModule.Text,
                System = iniModule.System
            };
        }

        /// <summary>
        /// Zallevia.CPX.IniParser.CPXModuleInfo id.
        /// </summary>
        public int CatalogId
        {
            get { return catalogId; }
            set { catalogId = value; }
        }
        /// <summary>
        /// Zallevia.CPX.IniParser.CPXModuleInfo type.
        /// </summary>
        public CPXIniText Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Zallevia.CPX.IniParser.CPXModuleInfo text.
        /// </summary>
        public CPXIniText Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Zallevia.CPX.IniParser.CPXModuleInfo bitmap.
        /// </summary>
        public string Bitmap
        {
            get { return bitmap; }
            set { bitmap = value; }
        }
        /// <summary>
        /// Zallevia.CPX.IniParser.CPXModuleInfo behaviour.
        /// </summary>
        public CPXModuleBehaviour Behaviour
        {
            get { return behaviour; }
            set { behaviour = value; }
        }

        public CPXModuleSystem System
        {
            get { return system; }
            set { system = value; }
        }
    }
}
