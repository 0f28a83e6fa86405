/*
 * Names the two directions a module channel can take: input or output.
 */
namespace Zallevia.CPX.IniParser
{
	public enum CPXIniModuleChannelType
	{
		Input,
		Output
	}
}
