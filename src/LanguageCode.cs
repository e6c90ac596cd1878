/// <summary>
/// Supported localisation languages; LangStrToCode falls back to en_US, the only member.
/// </summary>
public enum LanguageCode
{
    en_US
}
