using System.Collections.Generic;

/// <summary>
/// One row of the language table: its ID and its text for each language code (CN, EN).
/// </summary>
public class LanguageJsonData
{
    public string ID;
    public Dictionary<string, string> languageDic;
}
