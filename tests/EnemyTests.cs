/*
 * Checks shared enemy behaviour using Bastards spawned in the start room: damage, hit and death
 * sounds, the coin only the room's last enemy can drop, and blocking. It also covers knockback,
 * and sight that passes characters, held weapons and coins but not walls. A second class checks
 * that an enemy reaches a player standing in a room's corner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests {
    [Fact]
    public void DamageKillsOnlyBelowZeroAndOnlyTheRoomsLastEnemyMayDropACoin() {
        Level.Start(3);
        var first = Level.Spawn<Bastard>(new Vector3(4, 0, 0));
        var last = Level.Spawn<Bastard>(new Vector3(-4, 0, 0));
        // With health 3, three hits of 1 leave the Bastard at 0 and still alive, and the fourth
        // hit takes it below zero.
        for (int i = 0; i < 3; i++) Assert.True(first.Damage(1));
        Assert.False(first.dead);
        Assert.Contains(first.hitSounds.clips[0], first.source.oneShots);
        first.Damage(1);
        Assert.True(first.dead);
        Assert.Contains(first.DeathsoundProvider.clips[0], first.source.oneShots);
        // One active enemy remains in the room, so this first death must leave no coin.
        Assert.Equal(1, first.room.activeEnemies);
        Engine.Step();
        Assert.True(first == null);
        Assert.Null(Object.FindObjectOfType<Coin>());

        // The hit sound draws first, then the last enemy's coin roll: pick a seed whose second value drops.
        int seed = Enumerable.Range(0, 100).First(s => { Random.InitState(s); _ = Random.value; return Random.value < 0.33f; });
        Random.InitState(seed);
        // A hit of 10 kills the last enemy at once and brings the room's count to 0, so the seeded
        // roll can now drop a coin.
        last.Damage(10);
        Assert.Equal(0, last.room.activeEnemies);
        Engine.Step();
        Assert.NotNull(Object.FindObjectOfType<Coin>());
    }

    [Fact]
    public void ABlockingEnemyTakesNoDamageAndThrowsSparks() {
        Level.Start(3);
        var bastard = Level.Spawn<Bastard>(new Vector3(4, 0, 0));
        bastard.blocking = true;
        Assert.False(bastard.Damage(1));
        Assert.Equal(3, bastard.health);
        Assert.Contains(bastard.BlocksoundProvider.clips[0], bastard.source.oneShots);
        Engine.Step();
        Assert.Contains(Object.FindObjectsOfType<LuckyShlarm>(), s => s.name == "Sparks");
    }

    [Fact]
    public void KnockbackPushesAndOnlyWallsBlockSight() {
        Level.Start(3);
        var bastard = Level.Spawn<Bastard>(new Vector3(3, 0, 0));
        var ai = bastard.AI;
        ai.StopAllCoroutines();
        var before = bastard.transform.position;
        bastard.Knockback(new Vector3(1, 0, 0));
        Engine.Step(10);
        Assert.True(bastard.transform.position.x - before.x > 0.3f);

        // Neither a character, the weapon in its hand nor a coin on the floor blocks sight.
        Assert.True(bastard.CanSeePlayer());
        Level.Spawn<BigThumps>(new Vector3(1.5f, 0, 0));
        Coin.At(Level.Player.transform.position + new Vector3(2.5f, 1, 0));
        Assert.True(bastard.CanSeePlayer());
        var wall = Object.FindObjectsOfType<BoxCollider>().First(c => c.name == "Wall" && Vector3.Distance(c.transform.position, Level.Player.transform.position) < 10).transform.position;
        // Placing the Bastard on the line through a nearby wall, 1.5 times as far from the player
        // as that wall, puts the wall between them.
        bastard.transform.position = Level.Player.transform.position + (wall - Level.Player.transform.position) * 1.5f;
        Assert.False(bastard.CanSeePlayer());
    }
}

public class EnemyPathTests {
    [Fact]
    public void AnEnemyReachesAPlayerStandingInARoomsCorner() {
        Level.Start(3);
        var player = Level.Player.transform;
        var room = Level.Room("Start Room").collider.bounds;
        // The player stands 3 units in from the room's minimum corner, so the Bastard spawned 6
        // units off on each axis must find its way toward that corner.
        player.position = new Vector3(room.min.x + 3, player.position.y, room.min.z + 3);
        Engine.Step();
        var bastard = Level.Spawn<Bastard>(new Vector3(6, 0, 6));
        Level.Until(() => Vector3.Distance(bastard.transform.position, player.position) < 4, 600);
    }
}
