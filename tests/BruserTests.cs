/*
 * Covers the Bruser enemy in seed-3 levels. Its AI must walk to a seen player and wander once it
 * loses sight. With the AI stopped, its laser and smash coroutines are started directly and timed
 * by frame count.
 */
using UnityEngine;
using Xunit;

public class BruserTests {
    [Fact]
    public void WalksToASeenPlayerAndWandersWhenItLosesSight() {
        Level.Start(3);
        var bruser = Level.Spawn<Bruser>(new Vector3(6, 0, 0));
        Level.Until(() => Vector3.Distance(bruser.transform.position, Level.Player.transform.position) < 3, 300);
        // Moving the player beside the vending machine must leave the Bruser unable to see them
        // after 200 frames, yet it must still move more than a unit in the next 120.
        Level.Player.transform.position = Object.FindObjectOfType<VendingMachine>().transform.position + new Vector3(3, 0, 0);
        Engine.Step(200);
        Assert.False(bruser.CanSeePlayer());
        var at = bruser.transform.position;
        Engine.Step(120);
        Assert.True(Vector3.Distance(at, bruser.transform.position) > 1);
    }

    [Fact]
    public void ItsLaserIsHarmlessForASecondThenHurts() {
        Level.Start(3);
        var bruser = Level.Spawn<Bruser>(new Vector3(6, 0, 0));
        bruser.AI.StopAllCoroutines();
        bruser.StartCoroutine(bruser.DoLaser());
        var laser = Object.FindObjectOfType<Laser>();
        Engine.Step(50);
        Assert.Equal(6, PlayerStatsManager.Health);
        // Health stays 6 for 50 frames and is 5 by frame 70, so the laser turns harmful in between
        // and hurts only once. After 100 more frames it must be gone and the attack over.
        Engine.Step(20);
        Assert.Equal(5, PlayerStatsManager.Health);
        Assert.Equal(0.3f, laser.lineRenderer.startWidth);
        Engine.Step(100);
        Assert.True(laser == null);
        Assert.False(bruser.attacking);
    }

    [Fact]
    public void ItsSmashShakesTheCameraAndHurtsOnlyWithinThreeUnits() {
        Level.Start(3);
        var bruser = Level.Spawn<Bruser>(new Vector3(4.5f, 0, 0));
        bruser.AI.StopAllCoroutines();
        // At 4.5 units, the smash must play its sound but leave health at 6. At 2 units it must
        // hurt and twist the camera past 20.
        bruser.StartCoroutine(bruser.DoSmash());
        Engine.Step(120);
        Assert.Equal(6, PlayerStatsManager.Health);
        Assert.Contains(bruser.smashSound, SoundtrackManager.Instance.soundeffectSource.oneShots);

        bruser.transform.position = Level.Player.transform.position + new Vector3(2, 0, 0);
        bruser.StartCoroutine(bruser.DoSmash());
        Level.Until(() => PlayerStatsManager.Health == 5, 120);
        Assert.True(CameraFX.Instance.twist > 20);
    }
}
