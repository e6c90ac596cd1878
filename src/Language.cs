using System;
using System.Globalization;

/// <summary>
/// Converts between LanguageCode and the language strings of the localisation files.
/// </summary>
public static class Language
{
    /// <summary>
    /// The device's language as the localisation language it maps to (en_US when unsupported).
    /// </summary>
    public static string GetLocalizationLang()
    {
        return LangCodeToStr(LangStrToCode(CultureInfo.CurrentCulture.Name.Replace('-', '_')));
    }

    public static string LangCodeToStr(LanguageCode code)
    {
        return code.ToString();
    }

    public static LanguageCode LangStrToCode(string lang)
    {
        LanguageCode code;
        if (Enum.TryParse(lang, out code) && Enum.IsDefined(typeof(LanguageCode), code))
        {
            return code;
        }
        return LanguageCode.en_US;
    }
}
