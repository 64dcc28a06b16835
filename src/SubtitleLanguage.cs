/// <summary>
/// Subtitle languages coded in tens; DEFAULT, at 0, is the unset value.
/// </summary>
public enum SubtitleLanguage
{
	DEFAULT,
	ENGLISH = 10,
	FRENCH = 20,
	SPANISH = 30,
	ITALIAN = 40,
	GERMAN = 50,
	RUSSIAN = 60,
	PORTUGESE = 80,
	POLISH = 90,
	JAPANESE = 100,
	CHINESE = 110,
	KOREAN = 120
}
