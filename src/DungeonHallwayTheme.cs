/*
 * Wall and floor tiles for hallways; the wall also seals unused exits.
 */
using UnityEngine;

public class DungeonHallwayTheme : MonoBehaviour {
    public Tile WallTile;
    public Tile FloorTile;
}
