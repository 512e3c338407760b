using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the start does and drives it frame by frame.
/// </summary>
static class Level {
    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static Dungeon Dungeon => UnityEngine.Object.FindObjectOfType<Dungeon>();

    /// <summary>
    /// A fresh engine and a generated "Forest" level, the player standing in the start room.
    /// </summary>
    public static void Start(int seed = 1) {
        Engine.Reset();
        Program.Start(seed);
        Engine.Step();
        Until(() => !PlayerStatsManager.Frozen, 1000);
        Engine.Step(30);
    }

    public static void Until(Func<bool> condition, int frames = 600) {
        for (int i = 0; i < frames && !condition(); i++) Engine.Step();
        Assert.True(condition(), "not reached in " + frames + " frames");
    }

    public static CharacterActionController Actions => Player.GetComponent<CharacterActionController>();

    /// <summary>
    /// Walks the player through one of the room's doors: onto the door, then past it into the room.
    /// </summary>
    public static void Enter(DungeonRoomController room) {
        var door = room.doors[0].transform.position;
        var inward = room.collider.bounds.center - door;
        inward.y = 0;
        Player.transform.position = door;
        Engine.Step(3);
        Player.transform.position = door + inward.normalized * 3;
        Engine.Step(3);
    }

    public static void Press(string button) {
        Engine.SetButton(button, true);
        Engine.Step();
        Engine.SetButton(button, false);
        Engine.Step();
    }

    public static DungeonRoomController Room(string name) =>
        UnityEngine.Object.FindObjectsOfType<DungeonRoomController>().First(c => c.room.name == name);

    /// <summary>
    /// An enemy from the level's own rooms, spawned as a room spawns it, beside the player in the
    /// start room; two frames later its Start and spawn sequence have run.
    /// </summary>
    public static T Spawn<T>(Vector3 offset) where T : Enemy {
        var prefab = Dungeon.optionalRooms.SelectMany(r => r.enemies).OfType<T>().First();
        var enemy = UnityEngine.Object.Instantiate(prefab.gameObject, Player.transform.position + offset, Quaternion.identity).GetComponent<T>();
        enemy.room = Room("Start Room");
        enemy.room.activeEnemies++;
        Engine.Step(2);
        return enemy;
    }
}
