// Stand-in for the SmartLocalization package (culture description); not the package's code.
using System;

namespace SmartLocalization
{
	/// <summary>
	/// One supported language, as listed in Localization/Languages.txt.
	/// </summary>
	[Serializable]
	public class SmartCultureInfo
	{
		public string languageCode;

		public SmartCultureInfo(string languageCode)
		{
			this.languageCode = languageCode;
		}
	}
}
