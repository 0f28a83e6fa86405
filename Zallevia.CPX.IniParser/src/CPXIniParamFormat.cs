using System.Linq;

namespace Zallevia.CPX.IniParser
{
	/// <summary>
	/// Numeric values are explicit and not contiguous, so they must stay as listed when parsed from
	/// the file.
	/// </summary>
	public enum CPXIniParamFormat
	{
		CPX_FORMAT_DEFAULT   = 0,		/* standard formatting routine */
		CPX_FORMAT_SIGNED    = 1,		/* formatting for signed integer values */
		CPX_FORMAT_UNSIGNED  = 2,		/* formatting for unsigned integer values */
		CPX_FORMAT_OCTAL		 = 3,		/* formatting for octal integer values */
		CPX_FORMAT_HEX		 = 4,		/* formatting for hex integer values */
		CPX_FORMAT_IPADDRESS = 7,		/* needed for IP addresses */
		CPX_FORMAT_PERCENT   = 8,		/* write value with % as second line */
		/// <summary>
		/// The _G variants are the base format plus 10, e.g. SIGNED 1 becomes SIGNED_G 11.
		/// </summary>
		CPX_FORMAT_SIGNED_G  = 11,	/* same as CPX_FORMAT_SIGNED, but gets decimal separator from general settings */
		CPX_FORMAT_UNSIGNED_G = 12,	/* same as CPX_FORMAT_UNSIGNED, but gets decimal separator from general settings */
		CPX_FORMAT_OCTAL_G		= 13,	/* same as CPX_FORMAT_OCTAL, but gets decimal separator from general settings */
		CPX_FORMAT_HEX_G		= 14,	/* same as CPX_FORMAT_HEX, but gets decimal separator from general settings */
		CPX_FORMAT_BINARY = 16,		/* formatting for binary integer values */
		CPX_FORMAT_MACADDR    = 20, /* needed for MAC addresses */
		CPX_FORMAT_TEXT       = 32, /* shows a text out of a text list */
		CPX_FORMAT_BITCODE    = 64, /* shows a list of named bits (only bits with text are shown) */
		CPX_FORMAT_MULTI_NONAME = 65, /* shows a list of named bits (only displays value of 1 bit) */
		/// <summary>
		/// Has no description; the surrounding values suggest a bit-list format.
		/// </summary>
		CPX_FORMAT_MULTI      = 66
	}
}
