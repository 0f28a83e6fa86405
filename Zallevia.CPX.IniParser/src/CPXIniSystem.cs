/*
 * Holds default byte values for system and trace parameters, plus the list of trace parameter
 * addresses. Each property reads or writes its field directly with no checks, so null and shared
 * array references pass through unchanged.
 */
using System.Collections.Generic;

namespace Zallevia.CPX.IniParser
{
	public class CPXIniSystem
	{
		#region Members

		private byte[] _systemParamDefaults;
		private byte[] _traceParamDefaults;
		private List<CPXIniParamAddress> _traceParameters;

		#endregion

		#region Properties
		
		public byte[] SystemParamDefaults { get { return _systemParamDefaults; } set { _systemParamDefaults = value; } }

		public byte[] TraceParamDefaults { get { return _traceParamDefaults; } set { _traceParamDefaults = value; } }

		public List<CPXIniParamAddress> TraceParameters { get { return _traceParameters; } set { _traceParameters = value; } }

		#endregion
	}
}
