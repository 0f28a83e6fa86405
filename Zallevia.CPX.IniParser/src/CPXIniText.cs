/*
 * Maps language keys to strings and shows the entry for the current UI language, which is picked
 * once and kept in a static field.
 */
using System.Collections.Generic;
using System.Threading;


namespace Zallevia.CPX.IniParser
{
	public class CPXIniText : Dictionary<string, string>
	{
		private static string _currentLanguage = string.Empty;

		#region Methods

		public override string ToString()
		{
			// Throws KeyNotFoundException when no entry exists for the cached key, for example a
			// text with only "de" under an English UI.
			return this[currentLanguage];
		}


		private static string currentLanguage
		{
			get
			{
				// An empty string means no language has been picked yet. Any culture other than
				// German maps to "gb", and later culture changes are ignored.
				if (_currentLanguage == string.Empty)
				{
					// Get current culture language
					if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de") _currentLanguage = "de";
					else _currentLanguage = "gb";
				}

				return _currentLanguage;
			}
		}

		#endregion
	}
}
