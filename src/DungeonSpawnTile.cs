/*
 * When copied to the master map, adds its world position (tile coordinates times TILE_SIZE on X
 * and Z) to the room's spawns.
 */
using UnityEngine;

public class DungeonSpawnTile : DungeonTile
{
    public DungeonSpawnTile()
    {
    }

    public override void OnCopyToMasterTilemap(int x, int y)
    {
        base.OnCopyToMasterTilemap(x, y);
        RoomController.spawns.Add(new Vector3(x * LevelConstants.TILE_SIZE, 0, y * LevelConstants.TILE_SIZE));
    }
}
