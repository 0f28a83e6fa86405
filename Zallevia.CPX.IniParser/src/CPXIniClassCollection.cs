using System;
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// This class represents a simple data storage container for other classes.
  /// </summary>
  public class CPXIniClassCollection {
    private List<CPXIniClass> classes;

    /// <summary>
    /// Gets and sets a list of other classes.
    /// </summary>
    public List<CPXIniClass> Classes {
      get { return classes; }
      set { classes = value; }
    }
    /// <summary>
    /// Searches in the class object list for a class with a certain ID.
    /// </summary>
    /// <param name="id">The ID for which should be searched.</param>
    /// <returns>Returns the class if a class with a matching ID was found, otherwise null.</returns>
    public CPXIniClass GetById(int id) {
      // List.Find returns null when no class matches, and when several share an ID only the first
      // in list order is returned. Classes must be set before this call.
      return Classes.Find(new Predicate<CPXIniClass>((c) => c.Id == id));
    }
  } // CPXIniClassCollection
} // Zallevia.CPX.IniParser
