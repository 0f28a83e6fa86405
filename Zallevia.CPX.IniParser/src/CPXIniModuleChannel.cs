namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// With this class you can store informations to a channel definition section.
  /// </summary>
  public class CPXIniModuleChannel {
    private CPXIniText description;
    private int inputCount;
    private int inputWidth;
    private int outputCount;
    private int outputWidth;

    /// <summary>
    /// The constructor passes every value through the property setters without checking it, so zero
    /// or negative counts and widths are accepted as given.
    /// </summary>
    public CPXIniModuleChannel(CPXIniText description, int inputcount, int inputwidth, int outputcount, int outputwidth) {
      this.Description = description;
      this.InputCount = inputcount;
      this.InputWidth = inputwidth;
      this.OutputCount = outputcount;
      this.OutputWidth = outputwidth;
    }

    /// <summary>
    /// Gets and sets the description text.
    /// </summary>
    public CPXIniText Description {
      get { return description; }
      set { description = value; }
    }
    /// <summary>
    /// Gets and sets the input count of this channel section. The section's counts and widths are
    /// independent, and the class does not derive one from another.
    /// </summary>
    public int InputCount {
      get { return inputCount; }
      set { inputCount = value; }
    }
    /// <summary>
    /// Gets and sets the input bit width.
    /// </summary>
    public int InputWidth {
      get { return inputWidth; }
      set { inputWidth = value; }
    }
    /// <summary>
    /// Gets and sets the output count of these channel section.
    /// </summary>
    public int OutputCount {
      get { return outputCount; }
      set { outputCount = value; }
    }
    /// <summary>
    /// Gets and sets the output bit width.
    /// </summary>
    public int OutputWidth {
      get { return outputWidth; }
      set { outputWidth = value; }
    }
    /// <summary>
    /// This throws a NullReferenceException when Description is null, because the text object has
    /// no null check.
    /// </summary>
    public override string ToString() {
      return Description.ToString();
    }
  } // CPXIniModuleChannel
} // Zallevia.CPX.IniParser
