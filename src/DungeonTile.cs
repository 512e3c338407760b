/*
 * Base for tiles with room hooks; the renderer assigns RoomController before it calls
 * OnCopyToMasterTilemap.
 */
using UnityEngine;

public class DungeonTile : Tile
{
    public DungeonRoomController RoomController;
    public DungeonTile()
    {
    }

    public virtual void OnCopyToMasterTilemap(int x, int y)
    {
    }

    public virtual void OnRender()
    {
        
    }
}
