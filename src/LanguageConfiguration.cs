/*
 * Wraps text by inserting line breaks between space-separated words. The GetLanguageValue
 * overloads log an error and pass an empty string through DividirTexto, so they return an empty
 * string whatever id is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageConfiguration
{

    private static readonly IDictionary<SystemLanguage, string> dictionary = new Dictionary<SystemLanguage, string>() {
            { SystemLanguage.English, "en-US" },
            { SystemLanguage.Spanish, "es-ES" },
            { SystemLanguage.Portuguese, "pt-BR" },
            { SystemLanguage.Russian, "ru-RU" },
            { SystemLanguage.French, "fr-FR" },
            { SystemLanguage.Italian, "it-IT" },
            { SystemLanguage.German, "de-DE" },
        };

    /// <summary>
    /// Returns _pal unchanged unless it is longer than pDivisor and pDivisor is positive. Otherwise
    /// words are appended to an accumulated string, and a word starts a new line when the length so
    /// far plus its own reaches pDivisor times the current line count.
    /// </summary>
    public string DividirTexto(string _pal,int pDivisor)
    {
        string palabra = string.Empty;
        string palabraResult = _pal;

        if (palabraResult.Length > pDivisor && pDivisor > 0)
        {
            int cantidad = 0;

            string[] palabras = palabraResult.Split(' ');

            int cantCorte = 1;

            foreach (string pal in palabras)
            {
                cantidad = palabra.Length;
                cantidad += pal.Length;

                // Example: "aa bb cc" with pDivisor 5. "aa" gives 2, "bb" gives 4, so the result
                // is "aa bb". "cc" gives 7, which is not below 5, so it becomes "aa bb\ncc". The
                // threshold grows to 10.
                if (cantidad < pDivisor * cantCorte)
                {

                    if (palabra == string.Empty)
                    {
                        palabra = pal;
                    }
                    else
                    {
                        palabra = palabra + " " + pal;
                    }
                }
                else
                {
                    cantCorte += 1;
                    palabra = palabra + "\n" + pal;
                }
            }
            palabraResult = palabra;
        }
        return palabraResult;

    }

    public string GetLanguageValue(string id)
    {
        // A divisor of 0 means no wrapping is done.
        return GetLanguageValue(id, 0);
    }
    public string GetLanguageValue(string id, int pDivisor)
    {
        Debug.LogError(" GetLanguageValue(string id, int pDivisor)" );
        // The empty string is never longer than pDivisor, so this returns "".
        return DividirTexto("", pDivisor);
    }


}
