/*
 * Sorts a parameter into one of four kinds: module, input, output, or other.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXIniParamType
	{
		Module,
		Input,
		Output,
		Other
	}
}
