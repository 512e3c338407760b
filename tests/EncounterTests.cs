/*
 * Checks room encounters in seed-3 levels. Entering a room with enemies must lock its doors and
 * spawn them, never more alive than it has spawn points. Once all are dead it stays open, and a
 * room without enemies never locks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EncounterTests {
    /// <summary>
    /// Counts only the living enemies tied to the given room.
    /// </summary>
    static Enemy[] Alive(DungeonRoomController room) => Object.FindObjectsOfType<Enemy>().Where(e => e.room == room && !e.dead).ToArray();

    [Fact]
    public void EnteringLocksTheRoomSpawnsItsEnemiesAndTheirDeathsOpenItForGood() {
        Level.Start(3);
        var room = Level.Room("Bastard Room");
        Level.Enter(room);
        Assert.True(room.active);
        Assert.All(room.doors, d => Assert.True(d.blocker.enabled));
        Assert.Equal(2, Alive(room).Length);
        Assert.All(Alive(room), e => Assert.Contains(room.spawns, s => Vector3.Distance(s, e.transform.position) < 0.5f));

        int killed = 0;
        Level.Until(() => {
            Assert.True(Alive(room).Length <= room.spawns.Count);
            // Each frame kills every living enemy of the room that has an AI, until the room
            // deactivates. Three must die in all, one more than the two present on entry.
            foreach (var enemy in Alive(room).Where(e => e.AI != null)) { enemy.Damage(10); killed++; }
            return !room.active;
        });
        Assert.Equal(3, killed);
        Assert.All(room.doors, d => Assert.False(d.blocker.enabled));
        Assert.True(FreakFX.Instance.hard > 0.5f);

        Level.Enter(room);
        Assert.False(room.active);
        Assert.Empty(Alive(room));
    }

    [Fact]
    public void ARoomWithoutEnemiesNeverLocks() {
        Level.Start(3);
        var shop = Level.Room("Shop");
        Level.Enter(shop);
        Assert.False(shop.active);
        Assert.All(shop.doors, d => Assert.False(d.blocker.enabled));
    }
}
