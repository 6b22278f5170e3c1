/// <summary>
/// The interface languages; the value is what UserData.currentGameLanguage stores.
/// </summary>
public enum GameLanguage
{
    Cn = 0,
    En = 1
}
