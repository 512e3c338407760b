using UnityEngine;

public class LevelConstants
{
    /// <summary>
    /// World units per tile; DungeonSpawnTile uses the same factor 2 as a literal.
    /// </summary>
    public const int TILE_SIZE = 2;
    public LevelConstants()
    {
    }
}
