/*
 * Covers player health, its can display on the health bar, death and the return to the title
 * scene, healing limits, and the melee attack against Bastard enemies. Cans reports the health
 * bar's Image children by name, so the display is compared as strings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests {
    /// <summary>
    /// Names come out in GetComponentsInChildren order, matching the child hierarchy.
    /// </summary>
    static string[] Cans() => Object.FindObjectOfType<HealthBar>().GetComponentsInChildren<Image>().Select(c => c.name).ToArray();

    [Fact]
    public void AHitCostsOneHealthThenASecondOfFlickerAndZeroHealthEndsTheGame() {
        Level.Start(3);
        var flicker = Level.Player.GetComponent<FlickerController>();
        Assert.Equal(new[] { "Full Can", "Full Can", "Full Can" }, Cans());
        // Two hits on the same frame cost only one point, 6 to 5, because the second falls within
        // the flicker started by the first.
        Level.Actions.TakeDamage(Vector3.zero);
        Level.Actions.TakeDamage(Vector3.zero);
        Assert.Equal(5, PlayerStatsManager.Health);
        Assert.True(flicker.enable);
        // The bar updates after a frame: 5 of 6 points shows the last can half full.
        Engine.Step(2);
        Assert.Equal(new[] { "Full Can", "Full Can", "Half Can" }, Cans());
        Engine.Step(60);
        Assert.False(flicker.enable);
        // After 62 frames the flicker is off, so this hit counts and 4 points leave the last can
        // empty.
        Level.Actions.TakeDamage(Vector3.zero);
        Engine.Step(2);
        Assert.Equal(new[] { "Full Can", "Full Can", "Empty Can" }, Cans());
        CameraFX.Shake(1);

        // Four more hits, each 61 frames apart so the flicker has ended, take health from 4 to 0.
        for (int i = 0; i < 4; i++) {
            Engine.Step(61);
            Level.Actions.TakeDamage(Vector3.zero);
        }
        Engine.Step();
        Assert.Equal(0, PlayerStatsManager.Health);
        Assert.Empty(Cans());
        Assert.True(EndGameManager.Instance.gameEnded);
        Assert.True(Widescreen.Instance.engaged);
        Assert.Equal(Color.red, Camera.main.backgroundColor);
        // The death sequence shows its text, slows time toward zero, then loads the titles scene,
        // after which time scale, widescreen and health 6 are restored and no player exists.
        Level.Until(() => FreakFX.Instance.text.text == "NOTHING", 60);
        Level.Until(() => Time.timeScale < 0.02f, 60);
        Level.Until(() => Engine.SceneName == "titles", 600);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Widescreen.Instance.engaged);
        Assert.Equal(6, PlayerStatsManager.Health);
        Assert.Null(Level.Player);
        // Console output from ten frames in the titles scene is captured to check that nothing
        // logs an exception once the player is gone.
        var console = System.Console.Out;
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        Engine.Step(10);
        System.Console.SetOut(console);
        Assert.NotNull(Camera.main);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void HealingFillsUpToTwoPointsPerContainer() {
        // Only stats are needed, so the engine is reset instead of starting a level. Healing 2
        // from 1 gives 3; healing 4 from 3 stops at 6, the cap for three containers.
        Engine.Reset();
        PlayerStatsManager.Instance.health = 1;
        PlayerStatsManager.Instance.AddHealth(2);
        Assert.Equal(3, PlayerStatsManager.Health);
        PlayerStatsManager.Instance.AddHealth(4);
        Assert.Equal(6, PlayerStatsManager.Health);
    }

    [Fact]
    public void TheAttackHurtsAndKnocksBackTargetableEnemiesInReachOnly() {
        Level.Start(3);
        var player = Level.Player.transform;
        // Two enemies stand 1.5 units on either side of the player, their AI is stopped so only
        // the attack changes them, and the player is turned to face +x.
        var front = Level.Spawn<Bastard>(new Vector3(1.5f, 0, 0));
        var behind = Level.Spawn<Bastard>(new Vector3(-1.5f, 0, 0));
        front.AI.StopAllCoroutines();
        behind.AI.StopAllCoroutines();
        player.rotation = Quaternion.LookRotation(Vector3.right);
        var before = front.transform.position;
        // Only the enemy in front loses a point, 3 to 2, and within 10 frames it is pushed more
        // than 0.3 units further along +x.
        Level.Press("Attack");
        Assert.Equal(2, front.health);
        Assert.Equal(3, behind.health);
        Engine.Step(10);
        Assert.True(front.transform.position.x > before.x + 0.3f);
    }

    [Fact]
    public void ABlockedBlowStaggersThePlayerForHalfASecond() {
        Level.Start(3);
        var player = Level.Player.transform;
        var bastard = Level.Spawn<Bastard>(new Vector3(1.5f, 0, 0));
        bastard.AI.StopAllCoroutines();
        player.rotation = Quaternion.LookRotation(Vector3.right);
        // A blocked blow does no damage and the attack right after it is also ignored; once 30
        // frames have passed a new attack lands.
        bastard.blocking = true;
        Level.Press("Attack");
        bastard.blocking = false;
        Level.Press("Attack");
        Assert.Equal(3, bastard.health);
        Engine.Step(30);
        Level.Press("Attack");
        Assert.Equal(2, bastard.health);
    }
}
