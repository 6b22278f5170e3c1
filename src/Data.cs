/// <summary>
/// The terrain in play, which bullets and balls dig: the one split last (Terrain2DMain.SplitTerrain).
/// </summary>
public static class Data
{
    public static Terrain2DMain ter;
}
