using System.Collections.Generic;

namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// This class represents a simple data storage container for the parameter store of a module.
  /// </summary>
  public class CPXIniParameterCollection {
    private List<CPXIniParameter> items;
    private List<CPXIniParameter> itemsS;
    private List<CPXIniParameter> itemsT;
    private List<CPXIniParameter> itemsC;
    /// <summary>
    /// Texts is separate from the four parameter lists, and GetGroupByEnum never returns it.
    /// </summary>
    private List<CPXIniParamText> texts;

    /// <summary>
    /// Gets and sets a list of regular parameters.
    /// </summary>
    public List<CPXIniParameter> Items {
      get { return items; }
      set { items = value; }
    }
    /// <summary>
    /// Gets and sets a list of S-parameters
    /// </summary>
    public List<CPXIniParameter> ItemsS {
      get { return itemsS; }
      set { itemsS = value; }
    }
    /// <summary>
    /// Gets and sets a list of T-parameters.
    /// </summary>
    public List<CPXIniParameter> ItemsT {
      get { return itemsT; }
      set { itemsT = value; }
    }
    /// <summary>
    /// Gets and sets a list of C-parameters.
    /// </summary>
    public List<CPXIniParameter> ItemsC {
      get { return itemsC; }
      set { itemsC = value; }
    }
    /// <summary>
    /// Gets and sets a list of text entries.
    /// </summary>
    public List<CPXIniParamText> Texts {
      get { return texts; }
      set { texts = value; }
    }
    /// <summary>
    /// Gets the parameter with a matching ID within a certain parameter group.
    /// </summary>
    /// <param name="group">The parameter group to search in.</param>
    /// <param name="id">The ID of the parameter.</param>
    /// <returns>Tries to find a matching parameter object within the parameter store and returns it if found.</returns>
    public CPXIniParameter Get(CPXIniParameterGroup group, int id) {
      // An unknown group falls back to the regular Items list, and Find returns null when no
      // parameter matches. If the selected list was never set, this throws.
      return GetGroupByEnum(group).Find(parameter => parameter.Id == id);
    }
    /// <summary>
    /// Gets the parameter with a matching parameter address passed as CPXIniParamAddress instance.
    /// </summary>
    /// <param name="address">Contains the parameter address itself.</param>
    /// <returns>Tries to find a matching parameter address object within the parameter store and returns the matching associated parameter object if found.</returns>
    public CPXIniParameter Get(CPXIniParamAddress address) {
      // The address Number is compared against the parameter Id. This gives the same lookup as
      // Get(address.Group, address.Number).
      return GetGroupByEnum(address.Group).Find(parameter => parameter.Id == address.Number);
    }
    /// <summary>
    /// Gets a list of parameters of a certain parameter type.
    /// </summary>
    /// <param name="group">The parameter type.</param>
    /// <returns>Returns a list of associated parameter objects of the given parameter type <paramref name="group"/>.</returns>
    public List<CPXIniParameter> GetGroupByEnum(CPXIniParameterGroup group) {
      // The switch returns the stored list itself rather than a copy, so changes made by callers
      // show up in the collection.
      switch (group) {
        case CPXIniParameterGroup.Param: return Items;
        case CPXIniParameterGroup.ParamS: return ItemsS;
        case CPXIniParameterGroup.ParamT: return ItemsT;
        case CPXIniParameterGroup.ParamC: return ItemsC;
        // Any enum value not listed above, including a value cast from an unnamed integer, is
        // treated as the regular parameter group.
        default: return Items;
      }
    }
  } // CPXIniParameterCollection
} // Zallevia.CPX.IniParser
