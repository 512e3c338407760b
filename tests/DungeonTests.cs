/*
 * Checks dungeon generation. A seed-1 level must have six non-overlapping rooms, all reachable
 * from the spawn, with doors only on the exits that hallways use and hallways leaving by the
 * nearest exit. Other tests compare the layouts from two seeds, and build a hallway and resize a
 * room on bare tilemaps without starting a level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests {
    [Fact]
    public void GeneratesJoinedRoomsWithDoorsOnUsedExitsAndThePlayerOnTheSpawn() {
        Level.Start(1);
        var map = Level.Dungeon.map[0];
        var rooms = Object.FindObjectsOfType<DungeonRoomController>();
        Assert.Equal(6, rooms.Length);
        foreach (var a in rooms)
            foreach (var b in rooms.Where(b => b != a))
                Assert.False(a.collider.bounds.Intersects(b.collider.bounds));

        // Every room is reached from the start room over floor, door and spawn tiles.
        int Tile(Vector3 p, int axis) => Mathf.RoundToInt(p[axis] / map.TileSize);
        var start = Level.Player.transform.position;
        var seen = new HashSet<(int, int)> { (Tile(start, 0), Tile(start, 2)) };
        var queue = new Queue<(int, int)>(seen);
        // A breadth-first search over four neighbours. Because seen.Add returns false for a
        // visited tile, each tile is queued at most once, and empty or wall tiles end a branch.
        while (queue.Count > 0) {
            var (x, y) = queue.Dequeue();
            foreach (var next in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) }) {
                var tile = map.GetTile(next.Item1, next.Item2);
                if (tile != null && tile != Level.Dungeon.hallwayTheme.WallTile && seen.Add(next)) queue.Enqueue(next);
            }
        }
        foreach (var room in rooms) Assert.Contains((Tile(room.collider.bounds.center, 0), Tile(room.collider.bounds.center, 2)), seen);

        // A door stands on each exit a hallway uses, a wall on every other exit.
        var doors = Object.FindObjectsOfType<Door>();
        // Two doors per hallway over rooms−1 hallways gives 2 × 5 = 10 doors for six rooms.
        Assert.Equal(2 * (rooms.Length - 1), doors.Length);
        foreach (var door in doors) {
            Assert.IsType<DungeonDoorTile>(map.GetTile(Tile(door.transform.position, 0), Tile(door.transform.position, 2)));
            Assert.False(door.blocker.enabled);
            Assert.Contains(door.controller.doors, d => d == door);
            // A door on a room's east or west wall keeps its rotation; one on the north or south turns.
            var offset = door.transform.position - door.controller.collider.bounds.center;
            Assert.Equal(Mathf.Abs(offset.x) > Mathf.Abs(offset.z) ? Quaternion.identity : Quaternion.Euler(0, 90, 0), door.transform.rotation);
        }
        // Each room has four exits, and every exit without a door stays available, so the
        // available exits sum to 4 × 6 − 10 = 14.
        Assert.Equal(4 * rooms.Length - doors.Length, rooms.Sum(r => r.AvailableExits.Count));
        foreach (var exit in rooms.SelectMany(r => r.AvailableExits)) Assert.Same(Level.Dungeon.hallwayTheme.WallTile, map.GetTile(exit.x, exit.y));

        // Each hallway leaves a room by the exit nearest the room it joins.
        foreach (var a in rooms)
            foreach (var (from, to) in a.Neighbors.SelectMany(b => new[] { (a, b), (b, a) })) {
                var towards = new Vector3(to.Midpoint.x, 0, to.Midpoint.y);
                // Exit coordinates are scaled by 2 before measuring against the other room's
                // midpoint. The nearest exit, used or available, must be a used one.
                var nearest = from.Exits.Concat(from.AvailableExits).OrderBy(e => Vector3.Distance(new Vector3(e.x, 0, e.y) * 2, towards)).First();
                Assert.Contains(nearest, from.Exits);
            }

        var startRoom = Level.Room("Start Room");
        Assert.True(startRoom.collider.bounds.Contains(start + Vector3.up));
        Assert.True(Level.Player.GetComponent<CharacterController>().isGrounded);
        Assert.False(PlayerStatsManager.Frozen);
        Assert.True(SoundtrackManager.Instance.soundtrackSource.isPlaying);
        Assert.True(TransitionManager.Instance.animator.GetBool("Hide"));
    }

    [Fact]
    public void AnotherSeedGivesAnotherLayout() {
        Level.Start(1);
        var first = Object.FindObjectsOfType<DungeonRoomController>().Select(r => r.Midpoint).ToList();
        Level.Start(2);
        var second = Object.FindObjectsOfType<DungeonRoomController>().Select(r => r.Midpoint).ToList();
        Assert.NotEqual(first, second);
    }

    [Fact]
    public void AHallwayIsDugTileByTileBetweenKeypointsThatLieApart() {
        var dungeon = new GameObject("Dungeon").AddComponent<Dungeon>();
        dungeon.enabled = false;
        var map = new Tilemap(10, 10, 0, 0);
        dungeon.map = new List<Tilemap> { map };
        var theme = dungeon.gameObject.AddComponent<DungeonHallwayTheme>();
        theme.FloorTile = new Tile();
        theme.WallTile = new Tile();
        var door = new DungeonDoorTile();
        map.PutTile(door, 1, 1, false);
        var keypoints = new[] { new Vector3(2, 0, 2), new Vector3(8, 0, 6), new Vector3(8, 0, 8) };
        new DungeonHallwayRenderer(dungeon, theme).RenderHallways(new[] { new Hallway(keypoints) });
        Assert.Same(door, map.GetTile(1, 1));
        // The expected tiles fit keypoints halved to (1,1), (4,3) and (4,4). The door at (1,1)
        // stays, floor runs east along y=1 to x=4 and then north to (4,3), and (3,2), inside the
        // bend, becomes wall.
        foreach (var (x, y) in new[] { (2, 1), (3, 1), (4, 1), (4, 2), (4, 3) }) Assert.Same(theme.FloorTile, map.GetTile(x, y));
        Assert.Same(theme.WallTile, map.GetTile(3, 2));
    }

    [Fact]
    public void ResizingARoomKeepsTheTilesThatStillFit() {
        var room = new GameObject("Room").AddComponent<DungeonRoom>();
        var layer = new Tilemap(10, 10, 0, 0);
        room.layers.Add(layer);
        var tile = new Tile();
        layer.PutTile(tile, 2, 3, false);
        layer.PutTile(tile, 8, 8, false);
        layer.PutTile(tile, 10, 0, false);
        // Shrinking the room to 4×5 must keep the tile at (2,3), which still fits, and drop the
        // one at (8,8), which no longer does.
        room.SizeX = 4;
        room.SizeY = 5;
        Assert.Same(tile, layer.GetTile(2, 3));
        Assert.Null(layer.GetTile(8, 8));
        // The expected values fit a tile size of 2. The point (4.9, 5.2) halves to (2.45, 2.6) and
        // rounds to (2,3). On a map offset by (-10,-20), the point (-6,-14) lies at (4,6) from
        // that offset and halves exactly to (2,3).
        Assert.Equal(new[] { 2, 3 }, layer.RoundToNearestTile(new Vector3(4.9f, 0, 5.2f), true));
        Assert.Equal(new[] { 2, 3 }, new Tilemap(5, 5, -10, -20).RoundToNearestTile(new Vector3(-6, 0, -14), false));
    }
}
