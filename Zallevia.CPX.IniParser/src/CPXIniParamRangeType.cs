/*
 * Tells whether a parameter range is based on the module or on the parameter.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXIniParamRangeType
	{
		ModuleBased,
		ParameterBased
	}
}
