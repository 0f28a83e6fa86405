/*
 * Tells which of the two module systems is meant: CPX or MPX.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXModuleSystem
	{
		CPX,
		MPX
	}
}
