using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the ground under the tunnel start: one GroundTile per foot (one world unit) down to the
/// digger's feet at the finish depth, the ground types in equal bands in enum order, and rocks on
/// the tunnel's line in the bands that hold stone.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    public Transform tunnelStart;

    private List<GroundTile> tiles = new List<GroundTile>();

    public void Initialise()
    {
        // The digger stands half a foot below the tunnel end, so at the finish depth its feet are
        // in the tile FinishDepth + 0.5 ft down.
        int tileCount = Mathf.FloorToInt(GameState.FinishDepth + 0.5f) + 1;

        for (int i = 0; i < tileCount; i++)
        {
            GroundType type = (GroundType)Mathf.Min(i * 7 / tileCount, (int)GroundType.Magma);
            Vector3 position = tunnelStart.position + Vector3.down * (i + 0.5f);

            GroundTile tile = CreateTile("Tile_" + i, type, position);
            tiles.Add(tile);

            // Every 4th foot of a band with stone in it holds a rock on the tunnel's line.
            bool hasStone = type == GroundType.SandstoneStone || type == GroundType.Stone || type == GroundType.StoneMagma;
            if (hasStone && i % 4 == 0)
            {
                GroundTile rock = CreateTile("Rock_" + i, GroundType.Stone, position);
                rock.gameObject.tag = "Rock";
                rock.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            }
        }
    }

    /// <summary>
    /// The tile at that height, or null outside the laid range.
    /// </summary>
    public GroundTile YPosToTile(float y)
    {
        int index = Mathf.FloorToInt(tunnelStart.position.y - y);

        if (index < 0 || index >= tiles.Count) return null;

        return tiles[index];
    }

    private GroundTile CreateTile(string tileName, GroundType type, Vector3 position)
    {
        GameObject tileObject = new GameObject(tileName);
        tileObject.transform.SetParent(transform);
        tileObject.transform.position = position;

        GroundTile tile = tileObject.AddComponent<GroundTile>();
        tile.type = type;
        return tile;
    }
}
