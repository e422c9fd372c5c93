/*
 * Maps a few SystemLanguage values to culture names and formats numbers with that culture's
 * separators.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

public static class LanguageUtils
{

    /// <summary>
    /// Only seven languages have a culture. For any other SystemLanguage, the indexer in
    /// GetLanguage throws KeyNotFoundException.
    /// </summary>
    private static readonly IDictionary<SystemLanguage, string> dictionary = new Dictionary<SystemLanguage, string>
    {
        { SystemLanguage.English, "en-US"}, { SystemLanguage.Spanish, "es-ES"}, { SystemLanguage.Portuguese, "pt-BR"},
        { SystemLanguage.Russian, "ru-RU"}, { SystemLanguage.French, "fr-FR"}, { SystemLanguage.Italian, "it-IT"},
        { SystemLanguage.German, "de-DE"}
    };

    public static string GetLanguage(SystemLanguage language)
    {
        return dictionary[language];
    }

    public static string ConvertNumberToCurrency(int number, SystemLanguage language)
    {
        // N0 gives grouped digits with no decimals. For example, 1234567 in German gives
        // 1.234.567.
        return number.ToString("N0", CultureInfo.CreateSpecificCulture(GetLanguage(language)));
    }

    public static string ConvertNumberToCurrency(float number, SystemLanguage language)
    {
        // N uses the culture's default decimal count, which is two for these cultures. For
        // example, 1234.5f in English gives 1,234.50.
        return number.ToString("N", CultureInfo.CreateSpecificCulture(GetLanguage(language)));
    }

    public static string ConvertNumberToCurrency(float number,SystemLanguage language, string formatCustom)
    {
        return number.ToString(formatCustom, CultureInfo.CreateSpecificCulture(GetLanguage(language)));
    }

}
