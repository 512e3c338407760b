/*
 * Covers the BigThumps enemy in seed-3 levels. It must spawn with a weapon in its hand, then
 * chase, block and attack up close. With the AI stopped, it throws its weapon once, and it dies
 * through its own death controller, leaving the weapon behind.
 */
using UnityEngine;
using Xunit;

public class BigThumpsTests {
    [Fact]
    public void SpawnsArmedThenChasesBlocksAndAttacksUpClose() {
        Level.Start(3);
        var thumps = Level.Spawn<BigThumps>(new Vector3(6, 0, 0));
        Assert.Same(thumps.hand, thumps.weapon.heldBy);
        Engine.Step();
        // After one frame, the held weapon must sit exactly at the hand's position.
        Assert.Equal(thumps.hand.position, thumps.weapon.transform.position);

        Level.Until(() => thumps.GetComponent<BigThumpsAnimationController>().aggressive, 60);
        Level.Until(() => Vector3.Distance(thumps.transform.position, Level.Player.transform.position) < 3, 300);
        Level.Until(() => thumps.blocking, 10);
        // While it is blocking, Damage must return false.
        Assert.False(thumps.Damage(1));
        Level.Until(() => PlayerStatsManager.Health < 6, 1200);
        Assert.Equal("Attack", thumps.GetComponent<Animator>().state);
    }

    [Fact]
    public void ThrowsItsWeaponOnceAndItHurtsThePlayerItHits() {
        Level.Start(3);
        var thumps = Level.Spawn<BigThumps>(new Vector3(6, 0, 0));
        thumps.AI.StopAllCoroutines();
        var weapon = thumps.weapon;
        thumps.actions.StartCoroutine(thumps.actions.Throw());
        Level.Until(() => thumps.weapon == null, 60);
        Assert.Null(weapon.heldBy);
        Level.Until(() => PlayerStatsManager.Health == 5, 60);
        // Health must still be 5 after sixty more frames, so the thrown weapon hurts the player
        // only once.
        Engine.Step(60);
        Assert.Equal(5, PlayerStatsManager.Health);
    }

    [Fact]
    public void DiesThroughItsDeathControllerAndDropsItsWeapon() {
        Level.Start(3);
        var thumps = Level.Spawn<BigThumps>(new Vector3(8, 0, 0));
        thumps.AI.StopAllCoroutines();
        var weapon = thumps.weapon;
        thumps.Damage(10);
        Assert.Equal("Death", thumps.GetComponent<Animator>().state);
        Assert.Contains(thumps.GetComponent<BigThumpsDeathController>().DeathSoundProvider.clips[0], thumps.source.oneShots);
        // The body must survive 100 frames after the fatal hit and be gone by frame 130. Unity's
        // overloaded == makes a destroyed object compare equal to null.
        Engine.Step(100);
        Assert.False(thumps == null);
        Engine.Step(30);
        Assert.True(thumps == null);
        Engine.Step(60);
        Assert.True(weapon.canBePickedUp);
        Assert.True(weapon.transform.position.y < 0.5f);
    }
}
