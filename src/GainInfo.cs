/// <summary>
/// Serialized gain (boost) name in Chinese and English.
/// </summary>
[System.Serializable]
public class GainInfo
{
    public string cnname;
    public string enname;
}
