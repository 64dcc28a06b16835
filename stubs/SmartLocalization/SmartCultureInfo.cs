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
		public string englishName;
		public string nativeName;
		public bool isRightToLeft;

		public SmartCultureInfo()
		{
		}

		public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
			this.isRightToLeft = isRightToLeft;
		}

		public override string ToString()
		{
			return languageCode + " (" + englishName + ")";
		}
	}
}
