/*
 * Checks the Bastard enemy in seed-3 levels: one test lets its AI run from an idle loop to a lunge
 * that hurts the player, and the other stops the AI and runs only the lunge coroutine.
 */
using UnityEngine;
using Xunit;

public class BastardTests {
    [Fact]
    public void IdlesThenStepsTowardsASeenPlayerAndLungesAtIt() {
        Level.Start(3);
        var player = Level.Player.transform;
        var bastard = Level.Spawn<Bastard>(new Vector3(6, 0, 0));
        Assert.Same(bastard.idleloop, bastard.source.clip);
        Assert.True(bastard.source.loop && bastard.source.isPlaying);

        Level.Until(() => Vector3.Distance(bastard.transform.position, player.position) < 4, 300);
        var animator = bastard.GetComponent<Animator>();
        Level.Until(() => animator.state == "Charge", 600);
        Level.Until(() => animator.state == "attack", 90);
        // Within 30 frames of reaching the attack state, the lunge must bring the player's health
        // down to 5.
        Level.Until(() => PlayerStatsManager.Health == 5, 30);
    }

    [Fact]
    public void ItsLungePassesThroughThePlayer() {
        Level.Start(3);
        var player = Level.Player.transform;
        var bastard = Level.Spawn<Bastard>(new Vector3(3, 0, 0));
        bastard.AI.StopAllCoroutines();
        bastard.StartCoroutine(bastard.GetComponent<BastardActionController>().HurlSelfAtPlayer());
        Engine.Step(90);
        // The Bastard starts 3 units away, and the lunge must carry it more than a unit beyond the
        // player's x. It must then end back on the Characters layer.
        Assert.True(bastard.transform.position.x < player.position.x - 1);
        Assert.Equal(LayerMask.NameToLayer("Characters"), bastard.gameObject.layer);
    }
}
