using System.Collections.Generic;

namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// Represents the class catalog and further information to the module classes.
  /// </summary>
  public class CPXIniCatalog {
    /// <summary>
    /// The counts and the Classes list are set separately, so nothing keeps ClassCount equal to
    /// Classes.Count.
    /// </summary>
    private int classCount;
    private int moduleCount;
    private List<CPXIniClass> classes;

    /// <summary>
    /// Count of module classes.
    /// </summary>
    public int ClassCount {
      get { return this.classCount; }
      set { this.classCount = value; }
    }
    /// <summary>
    /// Count of modules that have an entry in the catalog.
    /// </summary>
    public int ModuleCount {
      get { return this.moduleCount; }
      set { this.moduleCount = value; }
    }
    /// <summary>
    /// Contains all parsed classes.
    /// </summary>
    public List<CPXIniClass> Classes {
      get { return this.classes; }
      set { this.classes = value; }
    }
  } // CPXIniCatalog
} // Zallevia.CPX.IniParser
