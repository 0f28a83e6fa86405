/*
 * Lists the four parameter groups: Param, ParamS, ParamC and ParamT.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXIniParameterGroup
	{
		Param,
		ParamS,
		ParamC,
		ParamT
	}
}
