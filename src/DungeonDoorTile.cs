/*
 * Registers a door tile's map position as an exit of its room.
 */
using UnityEngine;

public class DungeonDoorTile : DungeonTile {
    public Tile HiddenObject;
    public Door doorfab;
    public override void OnCopyToMasterTilemap(int x, int y) {
        // Each list gets its own Exit object, so code matching across them compares coordinates.
        RoomController.Exits.Add(new DungeonRoomController.Exit(this, x, y));
        RoomController.AvailableExits.Add(new DungeonRoomController.Exit(this, x, y));
    }

    public override GameObject GetObjectToRender(Tilemap mapToRenderTo, int x, int y) {
        return base.GetObjectToRender(mapToRenderTo, x, y);
    }
}
