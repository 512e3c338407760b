/*
 * Generates a dungeon as a coroutine: it picks rooms, waits for DungeonRoomPositionSolver to place
 * them, renders each into shared tilemaps, links rooms along spanning-tree edges between their
 * midpoints, routes hallways with A* on a tile-sized grid, places doors, renders the tilemaps and
 * then rebuilds a finer grid for gameplay. The order matters because each step reads state the
 * last one leaves: layer 0 of map feeds the hallway grid, hallway solving consumes room exits, and
 * the exits it leaves decide where doors and walls go.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Delaunay;
using Delaunay.Geo;
using Pathfinding;

public class Dungeon : MonoBehaviour {
    public int numRoomsToSpawn;
    public DungeonRoom[] optionalRooms;
    public DungeonRoom[] requiredRooms;

    public DungeonHallwayTheme hallwayTheme;

    public AudioClip soundtrack;

    public Door doorPrefab;

    public List<Tilemap> map;

    GridGraph graph;

    Hallway[] hallways;

    /// <summary>
    /// Unity runs a Start that returns IEnumerator as a coroutine, so generation spreads over
    /// frames.
    /// </summary>
    public IEnumerator Start() {
        yield return renderRoomsToWorld();
    }

    DungeonRoom[] GetRooms() {
        // Length is the larger of the required count and numRoomsToSpawn. Example: 2 required and
        // numRoomsToSpawn 5 give both required rooms plus 3 random optional picks, which may
        // repeat; 4 required and numRoomsToSpawn 3 give only the 4 required rooms.
        DungeonRoom[] rooms = new DungeonRoom[requiredRooms.Length > numRoomsToSpawn ? requiredRooms.Length : numRoomsToSpawn];
        for (int i = 0; i < requiredRooms.Length; i++) {
            rooms[i] = requiredRooms[i];
        }
        for (int i = requiredRooms.Length; i < numRoomsToSpawn; i++) {
            rooms[i] = optionalRooms[Random.Range(0, optionalRooms.Length)];
        }
        return rooms;
    }

    /// Bounds of the map, measured by collisions between rooms, measured in tilespace.
    /// [width, height, minX, minY]
    int[] getMapSize(Rigidbody2D[] bodies) {
        int[] args = new int[4];
        // A default Bounds has zero size at the origin, so the result always contains the origin.
        // Example: colliders spanning x 2.5 to 10.2 give width ceil(10.2) = 11 and minX 0.
        Bounds bounds = new Bounds();
        foreach (var rigidBody in bodies) {
            bounds.Encapsulate(rigidBody.GetComponent<Collider2D>().bounds);
        }
        args[0] = Mathf.CeilToInt(bounds.size.x);
        args[1] = Mathf.CeilToInt(bounds.size.y);
        args[2] = Mathf.FloorToInt(bounds.min.x);
        args[3] = Mathf.FloorToInt(bounds.min.y);
        return args;
    }

    void OnDrawGizmos() {
        // Draws each solved hallway as a line through its keypoints; nothing is drawn before
        // renderHallways stores them.
        if (hallways != null) {
            foreach (Hallway hall in hallways) {
                for (int i = 1; i < hall.keypoints.Length; i++) {
                    Gizmos.DrawLine(hall.keypoints[i - 1], hall.keypoints[i]);
                }
            }
        }
    }

    IEnumerator renderRoomsToWorld() {

        PlayerStatsManager.Frozen = true;


        DungeonRoom[] rooms = GetRooms();

        DungeonRoomPositionSolver solver = new DungeonRoomPositionSolver(rooms);
        yield return solver.WaitForSolution();

        // One tilemap per layer of the room with the most layers, all sized to the placed rooms'
        // combined bounds.
        int mapLayers = rooms.Max(x => x.layers.Count);
        int[] mapSizeParams = getMapSize(solver.solvers.Keys.ToArray());
        for (var i = 0; i < mapLayers; i++) {
            map.Add(new Tilemap(mapSizeParams[0], mapSizeParams[1], mapSizeParams[2], mapSizeParams[3]));
        }

        List<DungeonRoomController> controllers = new List<DungeonRoomController>();

        foreach (var kv in solver.solvers) {
            var col = kv.Key.GetComponent<Collider2D>();
            // The 2D collider's y becomes the world z axis here; the corner is moved two tiles
            // inward before rounding to the tile where the room is rendered.
            var position = map[0].RoundToNearestTile(new Vector3(col.bounds.min.x + kv.Value.TileSize * 2, 0, col.bounds.min.y + kv.Value.TileSize * 2), false);
            var renderer = new DungeonRoomRenderer(this, kv.Value);
            controllers.Add(renderer.Render(position[0], position[1]));
        }

        // Must run after every room is rendered, since updatePathfindingGrid blocks each tile that
        // layer 0 already holds.
        solveHallwayPathfindingGrid();
        updatePathfindingGrid();

        var controllerArray = solveConnections(controllers.ToArray());
        // Exit tiles are reopened after the blocking pass so paths can end on them; PlaceDoors
        // comes after renderHallways because hallway solving removes used exits from
        // AvailableExits.
        makeExitsWalkable(controllerArray);
        yield return renderHallways(controllerArray);
        PlaceDoors(controllerArray);

        var go = new GameObject("Dungeon");
        foreach (var layer in map) {
            var dungeonRenderer = new TilemapRenderer(layer);
            yield return dungeonRenderer.RenderIntoInBatches(go, 150);
        }

        // Swapped in only after every layer is rendered, so its height check tests the finished
        // scene when Scan runs.
        solveGameplayPathfindingGrid();

        TransitionManager.Unveil();

        SoundtrackManager.PlayTrack(soundtrack);
        PlayerStatsManager.Frozen = false;
    }

    void solveHallwayPathfindingGrid() {
        var data = AstarPath.active.astarData;
        graph = data.AddGraph(typeof(GridGraph)) as GridGraph;
        // One node per tile, four neighbours and no collision or height tests, so walkability
        // comes only from updatePathfindingGrid and makeExitsWalkable, and paths run along axes.
        // The centre puts node centres at 0, TileSize, 2×TileSize and so on: SizeX 10 and TileSize
        // 4 give centre x 20 − 2 = 18, a 40-unit grid from −2 to 38.
        graph.nodeSize = map[0].TileSize;
        graph.Width = map[0].SizeX;
        graph.Depth = map[0].SizeY;
        graph.center = new Vector3(map[0].SizeX * map[0].TileSize / 2f - map[0].TileSize / 2f, 0, map[0].SizeY * map[0].TileSize / 2f - map[0].TileSize / 2f);
        graph.UpdateSizeFromWidthDepth();
        graph.active.heuristic = Heuristic.Manhattan;
        graph.neighbours = NumNeighbours.Four;
        graph.collision.unwalkableWhenNoGround = false;
        graph.collision.collisionCheck = false;
        graph.collision.heightCheck = false;
        AstarPath.active.Scan();
    }

    void solveGameplayPathfindingGrid() {
        var data = AstarPath.active.astarData;
        // Replaces the hallway grid with one node per world unit; obstacles now come from the
        // height check, whose mask skips the IgnoreInPathfinding layer that SpawnForRoom gives
        // room triggers.
        data.RemoveGraph(graph);
        graph = data.AddGraph(typeof(GridGraph)) as GridGraph;
        graph.nodeSize = 1;
        graph.Width = map[0].SizeX * map[0].TileSize;
        graph.Depth = map[0].SizeY * map[0].TileSize;
        graph.collision.heightMask = ~LayerMask.GetMask("IgnoreInPathfinding");
        graph.collision.fromHeight = 10;
        graph.collision.heightCheck = true;
        graph.collision.diameter = 0.2f;
        graph.center = new Vector3(map[0].SizeX * map[0].TileSize / 2f - map[0].TileSize / 2f, 0, map[0].SizeY * map[0].TileSize / 2f - map[0].TileSize / 2f);
        graph.UpdateSizeFromWidthDepth();

        AstarPath.active.Scan();
    }

    void updatePathfindingGrid() {
        for (int x = 0; x < map[0].SizeX; x++) {
            for (int y = 0; y < map[0].SizeY; y++) {
                // Nodes are stored row by row, so tile (x, y) is node x + y × SizeX; any tile on
                // layer 0 blocks hallways.
                graph.nodes[x + y * map[0].SizeX].Walkable = map[0].GetTile(x, y) == null;
            }
        }
    }

    void makeExitsWalkable(DungeonRoomController[] controllers) {
        foreach (var controller in controllers) {
            foreach (var door in controller.Exits) {
                graph.nodes[door.x + door.y * graph.width].Walkable = true;
            }
        }
    }

    DungeonRoomController[] solveConnections(DungeonRoomController[] controllers) {
        // Room midpoints are the keys, so two rooms with the same midpoint make Add throw.
        var dict = new Dictionary<Vector2, DungeonRoomController>();
        var colors = new List<uint>();
        for (int i = 0; i < controllers.Length; i++) {
            dict.Add(controllers[i].Midpoint, controllers[i]);
            colors.Add(0);
        }

        float maxx = dict.Keys.Max(x => x.x);
        float maxy = dict.Keys.Max(x => x.y);
        float minx = dict.Keys.Min(x => x.x);
        float miny = dict.Keys.Min(x => x.y);
        var voronoi = new Voronoi(dict.Keys.ToList(), colors, new Rect(minx, miny, maxx - minx, maxy - miny));

        var spanningTree = voronoi.SpanningTree(KruskalType.MINIMUM);
        foreach (var span in spanningTree) {

            // Each spanning-tree edge is stored one way only, on the room at p0, so HallwaySolver
            // builds one hallway per edge.
            dict[span.p0.GetValueOrDefault()].Neighbors.Add(dict[span.p1.GetValueOrDefault()]);
        }

        return controllers;

    }

    IEnumerator renderHallways(DungeonRoomController[] controllers) {
        HallwaySolver solver = new HallwaySolver();
        yield return solver.getHallways(controllers);
        var renderer = new DungeonHallwayRenderer(this, hallwayTheme);
        renderer.RenderHallways(solver.Solution);
        hallways = solver.Solution;
    }

    public void PlaceDoors(DungeonRoomController[] controllers) {
        foreach (var controller in controllers) {
            // unconnected is the same list as controller.Exits, so these removals shrink Exits
            // itself. Exit objects in the two lists are distinct, hence the coordinate match; what
            // stays is every exit a hallway claimed, and each gets a door.
            var unconnected = controller.Exits;
            foreach (var exit in controller.AvailableExits) {
                unconnected.Remove(unconnected.Find(x => x.x == exit.x && x.y == exit.y));
            }
            foreach (var exit in unconnected) {
                var go = Instantiate(doorPrefab.gameObject);
                go.transform.position = new Vector3(exit.x * map[0].TileSize, 0, exit.y * map[0].TileSize);

                var door = go.GetComponent<Door>();
                door.controller = controller;
                controller.doors.Add(door);

                // Offset of the exit from the room centre as a fraction of room size on each axis;
                // the one larger in size chooses the door's rotation.
                float xval = (exit.x * map[0].TileSize - controller.collider.bounds.center.x) / controller.collider.size.x;
                float zval = (exit.y * map[0].TileSize - controller.collider.bounds.center.z) / controller.collider.size.z;
                // Example: centre x 20, size x 40 and an exit at world x 40 level with the
                // centre's z give xval 0.5 and zval 0, so the door keeps identity rotation.
                go.transform.rotation = Mathf.Abs(xval) > Mathf.Abs(zval) ? Quaternion.identity : Quaternion.Euler(0, 90, 0);


            }
            foreach (var exit in controller.AvailableExits) {
                // Exits still available were never used by a hallway and are sealed with the
                // theme's wall tile.
                map[0].PutTile(hallwayTheme.WallTile, exit.x, exit.y, false);
            }
        }
    }

    class HallwaySolver {
        public Hallway[] Solution;

        /// <summary>
        /// Each neighbour link takes the closest free exit in each room, which FindClosestExitTo
        /// then removes, and waits for an A* path on the hallway grid before starting the next
        /// link.
        /// </summary>
        public IEnumerator getHallways(DungeonRoomController[] controllers) {
            var hallwayList = new List<Hallway>();
            foreach (DungeonRoomController controller in controllers) {
                foreach (DungeonRoomController connection in controller.Neighbors) {
                    // Midpoint holds (x, z); as a Vector2 it would become (x, y, 0).
                    var entrance = controller.FindClosestExitTo(new Vector3(connection.Midpoint.x, 0, connection.Midpoint.y));
                    var exit = connection.FindClosestExitTo(new Vector3(controller.Midpoint.x, 0, controller.Midpoint.y));
                    var path = ABPath.Construct(entrance, exit);
                    AstarPath.StartPath(path);
                    yield return path.WaitForPath();
                    var hallway = new Hallway(path.vectorPath.ToArray());
                    hallwayList.Add(hallway);
                }
            }
            Solution = hallwayList.ToArray();
        }

    }
}
