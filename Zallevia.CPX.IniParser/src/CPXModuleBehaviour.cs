/*
 * Lists the three module behaviour kinds: Sgl, Dbl and DblSub.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXModuleBehaviour
	{
		Sgl,
		Dbl,
		DblSub
	}
}
