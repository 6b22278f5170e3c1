using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block's terrain: its texture, centred on this object, split into a grid of pieces that hits
/// dig away. terrainList[0] is the grid of the last split, true where a piece still stands, with
/// cell [x, y] counted from the texture's lower left.
/// </summary>
public class Terrain2DMain : MonoBehaviour
{
    /// <summary>
    /// Texture pixels per world unit, Unity's default for imported sprites.
    /// </summary>
    private const float PixelsPerUnit = 100f;

    public Texture2D texture;
    public List<bool[,]> terrainList = new List<bool[,]>();

    public void RequireTexture(Texture2D texture)
    {
        this.texture = texture;
    }

    /// <summary>
    /// Splits the texture into cols x rows standing pieces and makes this the terrain that
    /// Data.ter digs.
    /// </summary>
    public void SplitTerrain(int cols, int rows)
    {
        bool[,] pieces = new bool[cols, rows];
        for (int x = 0; x < cols; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                pieces[x, y] = true;
            }
        }
        terrainList.Clear();
        terrainList.Add(pieces);
        Data.ter = this;
    }

    /// <summary>
    /// Digs a hole at a world position: removes the pieces whose centres lie within size texture
    /// pixels of it, from the given grid laid over this terrain, or from terrainList[0].
    /// </summary>
    public void Dig(Vector3 pos, int size, bool[,] pieces = null)
    {
        if (pieces == null)
        {
            pieces = terrainList[0];
        }
        int cols = pieces.GetLength(0);
        int rows = pieces.GetLength(1);
        float pieceWidth = (float)texture.width / cols;
        float pieceHeight = (float)texture.height / rows;
        Vector3 local = transform.InverseTransformPoint(pos) * PixelsPerUnit;
        float px = local.x + texture.width / 2f;
        float py = local.y + texture.height / 2f;
        for (int x = 0; x < cols; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                float dx = (x + 0.5f) * pieceWidth - px;
                float dy = (y + 0.5f) * pieceHeight - py;
                if (dx * dx + dy * dy <= size * size)
                {
                    pieces[x, y] = false;
                }
            }
        }
    }
}
