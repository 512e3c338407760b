/*
 * Runtime object for one placed room: a trigger box over its tiles, its exits, hallway neighbours
 * and doors. Hallway solving claims exits, and claimed exits get doors; when the player enters an
 * undefeated room with enemies, the doors close, enemyLoop spawns the enemies a few at a time, and
 * the doors open once all are gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vector3PlaneExtensions;

public class DungeonRoomController : MonoBehaviour {

    public List<Exit> Exits = new List<Exit>();
    public List<Exit> AvailableExits = new List<Exit>();
    public List<DungeonRoomController> Neighbors = new List<DungeonRoomController>();
    public List<Door> doors = new List<Door>();
    public DungeonRoom room;

    public BoxCollider collider;

    public bool active;

    public AudioClip soundtrack;

    Transform player;
    bool defeated;

    public List<Vector3> spawns = new List<Vector3>();

    public int activeEnemies;

    public class Exit {
        public int x;
        public int y;
        public DungeonDoorTile doorTile;

        public Exit(DungeonDoorTile doorTile, int x, int y) {
            this.doorTile = doorTile;
            this.x = x;
            this.y = y;
        }
    }

    public static DungeonRoomController SpawnForRoom(DungeonRoom room, int x, int y) {
        var go = new GameObject("Dungeon Room");
        var controller = go.AddComponent<DungeonRoomController>();
        // Centres the box over the room's tiles. Example: x 3, SizeX 10 and TileSize 4 give 12 +
        // 20 − 2 = 30, so the 40-wide box spans 10 to 50, half a tile before tile 3's position at
        // 12. The division is integer division.
        go.transform.position = new Vector3((x) * room.TileSize + room.SizeX * room.TileSize / 2, 2, (y) * room.TileSize + room.SizeY * room.TileSize / 2);
        go.transform.position += new Vector3(-room.TileSize / 2, 0, -room.TileSize / 2);
        var col = go.AddComponent<BoxCollider>();
        col.isTrigger = true;
        col.size = new Vector3(room.SizeX * room.TileSize, 4, room.SizeY * room.TileSize);
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        controller.collider = col;
        controller.room = room;
        controller.soundtrack = room.soundtrack;

        // Overrides the layer set above; the gameplay grid's height check skips
        // IgnoreInPathfinding, so this trigger box does not block it.
        go.layer = LayerMask.NameToLayer("IgnoreInPathfinding");

        return controller;
    }

    public Transform Player {
        get {
            if (player == null) {
                player = GameObject.FindGameObjectWithTag("Player").transform;
            }
            return player;
        }
    }

    public Vector2 Midpoint {
        get {
            return new Vector2(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.z);
        }
    }

    public Vector3 FindClosestExitTo(Vector3 position) {
        // Tile coordinates are scaled by TILE_SIZE to world units.
        AvailableExits.Sort((x, y) => Vector3.Distance(new Vector3(x.x, 0, x.y) * LevelConstants.TILE_SIZE, position).CompareTo(Vector3.Distance(new Vector3(y.x, 0, y.y) * LevelConstants.TILE_SIZE, position)));
        // The nearest exit is removed so no other hallway reuses it; with none left, Exits[0] is
        // returned, and removing it has no effect since it is not in AvailableExits.
        Exit exit = AvailableExits.Count > 0 ? AvailableExits[0] : Exits[0];
        AvailableExits.Remove(exit);
        return new Vector3(exit.x * LevelConstants.TILE_SIZE, 0, exit.y * LevelConstants.TILE_SIZE);
    }

    public IEnumerator enemyLoop() {

        int spawnIndex = 0;
        // At most one enemy per spawn point is alive at once, and spawn points are used in turn.
        // activeEnemies must be lowered elsewhere for the waits to pass.
        int maxNumberOfActiveEnemies = spawns.Count;

        Queue<Enemy> enemiesToSpawn = new Queue<Enemy>();
        foreach (var enemy in room.enemies) {
            enemiesToSpawn.Enqueue(enemy);
        }

        while (enemiesToSpawn.Count > 0) {
            //wait until we have fewer than max enemies active.
            yield return new WaitUntil(() => activeEnemies < maxNumberOfActiveEnemies);
            var go = Instantiate(enemiesToSpawn.Dequeue().gameObject, spawns[spawnIndex], Quaternion.identity);

            go.GetComponent<Enemy>().room = this;
            activeEnemies++;


            spawnIndex = (spawnIndex + 1) % spawns.Count;
        }

        //wait until no enemies remain
        yield return new WaitUntil(() => activeEnemies <= 0);


        FreakFX.Freak(1);

        //open doors
        foreach (Door door in doors) {
            door.Open();
        }
        // defeated keeps PlayerEnteredRoom from starting the fight again.
        defeated = true;
        active = false;
    }


    public void PlayerEnteredRoom() {

        if (defeated) {
            return;
        }

        if (active) {
            return;
        }

        if (room.enemies.Length == 0) {
            return;
        }

        // Acts only once the player's position, passed through xz() and raised one unit, is inside
        // the trigger box; active stops a second enemyLoop from starting.
        if (collider.bounds.Contains(Player.transform.position.xz() + Vector3.up) == false) {
            return;
        }

        //close doors
        foreach (Door door in doors) {
            door.Close();
        }

        active = true;
        StartCoroutine(enemyLoop());
    }
}
