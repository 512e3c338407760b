/*
 * Stamps one room's tile layers into the dungeon's shared tilemaps at an offset, creating the
 * room's controller first and handing it to every DungeonTile copied so their hooks can register
 * with it.
 */
using UnityEngine;

public class DungeonRoomRenderer
{
    private Dungeon dungeon;
    private DungeonRoom room;

    public DungeonRoomRenderer(Dungeon dungeon, DungeonRoom room)
    {
        this.dungeon = dungeon;
        this.room = room;
    }

    public DungeonRoomController Render(int xOffset, int yOffset)
    {
        DungeonRoomController roomController = DungeonRoomController.SpawnForRoom(room, xOffset, yOffset);
        for (int l = 0; l < room.layers.Count; l++)
        {
            // Room layer l writes into map layer l, so the map needs at least as many layers as
            // the room.
            Tilemap masterLayer = dungeon.map[l];
            Tilemap layer = room.layers[l];
            for (int x = 0; x < room.SizeX; x++)
            {
                for (int y = 0; y < room.SizeY; y++)
                {
                    Tile tile = layer.GetTile(x, y);
                    if (tile == null)
                        continue;
                    masterLayer.PutTile(tile, x + xOffset, y + yOffset, false);
                    if (tile.GetType().IsCastableTo(typeof(DungeonTile)))
                    {
                        DungeonTile dungeonTile = (DungeonTile)tile;
                        // This is set before the hook runs because hooks such as
                        // DungeonSpawnTile's read RoomController.
                        dungeonTile.RoomController = roomController;
                        dungeonTile.OnCopyToMasterTilemap(x + xOffset, y + yOffset);
                    }
                }
            }
        }

        return roomController;
    }
}
