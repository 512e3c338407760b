using UnityEngine;

public class LevelConstants
{
    /// <summary>
    /// World units per tile.
    /// </summary>
    public const int TILE_SIZE = 2;
    public LevelConstants()
    {
    }
}
