/// <summary>
/// Turns the device's system language into a language-region tag and its parts. Each language
/// property looks up Application.systemLanguage in a fixed table and returns the whole tag, or the
/// part before or after the hyphen. A language missing from the table falls back to the same
/// placeholder text that the Unknown entry maps to. PackageName returns a fixed string.
/// </summary>
public class EnvironmentInfo {
    /// <summary>
    /// The table is built once. Every value must be language, hyphen, region, because the Split
    /// calls rely on it: a value without a hyphen would make TwoLetterISORegionName throw
    /// IndexOutOfRangeException.
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<UnityEngine.SystemLanguage, string> LanguageDict =
        new System.Collections.Generic.Dictionary<UnityEngine.SystemLanguage, string> {
            {UnityEngine.SystemLanguage.Afrikaans, "af-ZA"},
            {UnityEngine.SystemLanguage.Arabic, "ar-EG"},
            {UnityEngine.SystemLanguage.Basque, "eu-ES"},
            {UnityEngine.SystemLanguage.Belarusian, "be-BY"},
            {UnityEngine.SystemLanguage.Bulgarian, "bg-BG"},
            {UnityEngine.SystemLanguage.Catalan, "ca-ES"},
            {UnityEngine.SystemLanguage.Chinese, "zh-CN"},
            {UnityEngine.SystemLanguage.Czech, "cs-CZ"},
            {UnityEngine.SystemLanguage.Danish, "da-DK"},
            {UnityEngine.SystemLanguage.Dutch, "nl-NL"},
            {UnityEngine.SystemLanguage.English, "en-US"},
            {UnityEngine.SystemLanguage.Estonian, "et-EE"},
            {UnityEngine.SystemLanguage.Faroese, "fo-FO"},
            {UnityEngine.SystemLanguage.Finnish, "fi-FI"},
            {UnityEngine.SystemLanguage.French, "fr-FR"},
            {UnityEngine.SystemLanguage.German, "de-DE"},
            {UnityEngine.SystemLanguage.Greek, "el-GR"},
            {UnityEngine.SystemLanguage.Hebrew, "he-IL"},
            {UnityEngine.SystemLanguage.Hungarian, "hu-HU"},
            {UnityEngine.SystemLanguage.Icelandic, "is-IS"},
            {UnityEngine.SystemLanguage.Indonesian, "id-ID"},
            {UnityEngine.SystemLanguage.Italian, "it-IT"},
            {UnityEngine.SystemLanguage.Japanese, "ja-JP"},
            {UnityEngine.SystemLanguage.Korean, "ko-KR"},
            {UnityEngine.SystemLanguage.Latvian, "lv-LV"},
            {UnityEngine.SystemLanguage.Lithuanian, "lt-LT"},
            {UnityEngine.SystemLanguage.Norwegian, "nb-NO"},
            {UnityEngine.SystemLanguage.Polish, "pl-PL"},
            {UnityEngine.SystemLanguage.Portuguese, "pt-PT"},
            {UnityEngine.SystemLanguage.Romanian, "ro-RO"},
            {UnityEngine.SystemLanguage.Russian, "ru-RU"},
            {UnityEngine.SystemLanguage.SerboCroatian, "un-UN"},
            {UnityEngine.SystemLanguage.Slovak, "sk-SK"},
            {UnityEngine.SystemLanguage.Slovenian, "sl-SI"},
            {UnityEngine.SystemLanguage.Spanish, "es-ES"},
            {UnityEngine.SystemLanguage.Swedish, "sv-SE"},
            {UnityEngine.SystemLanguage.Thai, "th-TH"},
            {UnityEngine.SystemLanguage.Turkish, "tr-TR"},
            {UnityEngine.SystemLanguage.Ukrainian, "uk-UA"},
            {UnityEngine.SystemLanguage.Vietnamese, "vi-VN"},
            {UnityEngine.SystemLanguage.Unknown, "xx-XX"}
        };

    /// <summary>
    /// A constant, not read from the running application.
    /// </summary>
    public static string PackageName {
        get { return "com.melrarel.games.aeroundypop.android"; }
    }

    public static string TwoLetterISORegionName {
        get {
            // For example, English maps to en-US, Split('-') gives ["en", "US"], and index 1
            // yields US; any language not listed gives XX.
            return LanguageDict.ContainsKey(UnityEngine.Application.systemLanguage)
                ? LanguageDict[UnityEngine.Application.systemLanguage].Split('-')[1]
                : "XX";
        }
    }

    public static string TwoLetterISOLanguageName {
        get {
            // Same lookup, taking index 0: Japanese maps to ja-JP and yields ja, while an unlisted
            // language gives lowercase xx.
            return LanguageDict.ContainsKey(UnityEngine.Application.systemLanguage)
                ? LanguageDict[UnityEngine.Application.systemLanguage].Split('-')[0]
                : "xx";
        }
    }

    public static string LanguageName {
        get {
            // The tag is returned unsplit, so Unknown (through the table) and unlisted languages
            // (through the fallback) both yield xx-XX.
            return LanguageDict.ContainsKey(UnityEngine.Application.systemLanguage)
                ? LanguageDict[UnityEngine.Application.systemLanguage]
                : "xx-XX";
        }
    }
}
