using UnityEngine;

public static class LanguageHelper
{
	/// <summary>
	/// The ISO 639-1 code of the device's language; English where it is not one of the game's.
	/// </summary>
	public static string Get2LetterISOCodeFromSystemLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.French: return "FR";
		case SystemLanguage.German: return "DE";
		case SystemLanguage.Italian: return "IT";
		case SystemLanguage.Spanish: return "ES";
		case SystemLanguage.Portuguese: return "PT";
		case SystemLanguage.Russian: return "RU";
		case SystemLanguage.Polish: return "PL";
		default: return "EN";
		}
	}
}
