using System;

namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// With this class, you can store single text entries that are associated with their integer value index.
  /// </summary>
  public class CPXIniParamTextEntry {
    /// <summary>
    /// The index is unsigned, so a text entry cannot be keyed by a negative value.
    /// </summary>
    private uint index;
    private CPXIniText text;

    public CPXIniParamTextEntry(uint index, CPXIniText text) {
      Index = index;
      Text = text;
    }

    /// <summary>
    /// Gets and sets the value index of the associated text entry.
    /// </summary>
    public uint Index {
      get { return index; }
      set { index = value; }
    }
    /// <summary>
    /// Gets and sets the text of the entry.
    /// </summary>
    public CPXIniText Text {
      get { return text; }
      set { text = value; }
    }
    /// <summary>
    /// This throws a NullReferenceException when Text is null, because the constructor stores
    /// whatever it is given.
    /// </summary>
    public override string ToString() {
      return Text.ToString();
    }
  } // CPXIniParamTextEntry
} // Zallevia.CPX.IniParser
