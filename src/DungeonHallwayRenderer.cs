/*
 * Paints solved hallways into map layer 0: a cursor walks tile by tile along each hallway's
 * keypoints, laying floor and walling in every empty cell around it. Floor overwrites walls left
 * by earlier hallways, so crossing hallways join up.
 */
using UnityEngine;

public class DungeonHallwayRenderer {

    public Dungeon dungeon;
    public DungeonHallwayTheme theme;

    public DungeonHallwayRenderer(Dungeon dungeon, DungeonHallwayTheme theme) {
        this.dungeon = dungeon;
        this.theme = theme;

    }

    public void RenderHallways(Hallway[] hallways) {
        for (int i = 0; i < hallways.Length; i++) {
            renderHallway(hallways[i]);
        }
    }

    void renderHallway(Hallway hallway) {
        var cursor = dungeon.map[0].RoundToNearestTile(hallway.keypoints[0], true);
        int i = 0;
        // i is the keypoint being approached and advances when the cursor lands on it; the loop
        // stops once i reaches the last keypoint, whose tile is not painted here.
        while (i < hallway.keypoints.Length - 1) {
            var currentWaypoint = dungeon.map[0].RoundToNearestTile(hallway.keypoints[i], true);
            if (currentWaypoint[0] == cursor[0] && currentWaypoint[1] == cursor[1]) {
                i++;
            }

            // Door tiles are left in place so the room's exit keeps its DungeonDoorTile.
            if (TypeExtensions.IsCastableTo(dungeon.map[0].GetTile(cursor[0], cursor[1]).GetType(), typeof(DungeonDoorTile)) == false) {
                dungeon.map[0].PutTile(theme.FloorTile, cursor[0], cursor[1], false);
            }
            DrawWalls(cursor[0], cursor[1]);

            var direction = stepDirectionFromCursors(cursor, dungeon.map[0].RoundToNearestTile(hallway.keypoints[i], true));
            cursor[0] += direction[0];
            cursor[1] += direction[1];
        }
    }

    int[] stepDirectionFromCursors(int[] cursor, int[] destination) {
        // Steps along x first, then y; if the cursor already equals the destination it returns {0,
        // -1}.
        if (cursor[0] < destination[0]) {
            return new[] { 1, 0 };
        }
        if (cursor[0] > destination[0]) {
            return new[] { -1, 0 };
        }
        if (cursor[1] < destination[1]) {
            return new[] { 0, 1 };
        }
        return new[] { 0, -1 };
    }

    /// <summary>
    /// All eight neighbours are checked; only empty cells get walls.
    /// </summary>
    void DrawWalls(int x, int y) {
        CheckForTileAndCreateWall(x + 1, y);
        CheckForTileAndCreateWall(x - 1, y);
        CheckForTileAndCreateWall(x, y + 1);
        CheckForTileAndCreateWall(x, y - 1);
        CheckForTileAndCreateWall(x + 1, y + 1);
        CheckForTileAndCreateWall(x + 1, y - 1);
        CheckForTileAndCreateWall(x - 1, y + 1);
        CheckForTileAndCreateWall(x - 1, y - 1);
    }

    void CheckForTileAndCreateWall(int x, int y) {
        if (dungeon.map[0].GetTile(x, y) == null) {
            dungeon.map[0].PutTile(theme.WallTile, x, y, false);
        }
    }
}
