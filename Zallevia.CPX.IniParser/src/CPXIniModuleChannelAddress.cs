using System;

namespace Zallevia.CPX.IniParser {
  /// <summary>
  /// With this class you can store address informations of a #C_n entry
  /// </summary>
  public class CPXIniModuleChannelAddress {
    private int number;
    private int channelSection;

    /// <summary>
    /// The raw number is stored unchanged, and both Number and Type are derived from it when read.
    /// </summary>
    public CPXIniModuleChannelAddress(int number, int channelsection) {
      this.number = number;
      this.ChannelSection = channelsection;
    }

    /// <summary>
    /// Gets the address number.
    /// </summary>
    /// <description>
    /// If the number is greater than 63 then the address type is 0 and the number is the number itself - 128, - else 1.
    /// </description>
    public int Number {
      // Raw values above 63 are shifted down by 128, so a raw 130 gives 2. A raw value from 64 to
      // 127 gives a negative result, for example 100 gives -28.
      get { return (number > 63 ? number - 128 : number); }
    }
    /// <summary>
    /// Gets and sets the channel section of the address.
    /// </summary>
    public int ChannelSection {
      get { return channelSection; }
      set { channelSection = value; }
    }
    /// <summary>
    /// Gets the address type.
    /// </summary>
    public CPXIniModuleChannelType Type {
      // The same threshold of 63 as in Number decides the type, so raw 63 counts as Output and raw
      // 64 as Input.
      get { return ((this.number > 63) ? CPXIniModuleChannelType.Input : CPXIniModuleChannelType.Output); }
    }
  } // CPXIniModuleChannelAddress
} // Zallevia.CPX.IniParser
