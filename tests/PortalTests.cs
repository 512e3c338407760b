/*
 * Follows a level change through the portal: at first the portal ignores the player, later it
 * grabs and freezes them and hides their renderers, then the transition manager shows a slogan,
 * loads the Forest scene and unveils it with a new, unfrozen player.
 */
using UnityEngine;
using Xunit;

public class PortalTests {
    [Fact]
    public void TheReadyPortalGrabsThePlayerAndTheNextLevelUnveilsAfterItsSlogan() {
        Level.Start(3);
        var portal = Object.FindObjectOfType<Portal>();
        var player = Level.Player;
        player.transform.position = portal.transform.position;
        // Standing on the portal right after the level starts does not freeze the player; the 120
        // frames spent away let the portal become ready.
        Engine.Step(3);
        Assert.False(PlayerStatsManager.Frozen);
        player.transform.position += new Vector3(0, 0, 3);
        Engine.Step(120);
        player.transform.position = portal.transform.position;
        Engine.Step(3);
        Assert.Equal("Grab", portal.arm.state);
        Assert.True(PlayerStatsManager.Frozen);
        Assert.True(CameraFX.Instance.shakeAmount > 0);
        Engine.Step(10);
        Assert.All(player.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

        var transition = TransitionManager.Instance;
        Level.Until(() => transition.hasTransition, 70);
        Assert.True(transition.animator.GetBool("Show"));
        Assert.Same(SoundtrackManager.Instance.stopTrack, SoundtrackManager.Instance.soundtrackMixer.snapshot);
        // A request for titles made during the running transition does not replace it, since the
        // scene that loads is Forest.
        TransitionManager.TransitionTo("titles");
        Level.Until(() => transition.text.text.text != "", 30);
        Assert.False(transition.text.sloganDone);
        Level.Until(() => player == null, 60);
        Assert.Equal("Forest", Engine.SceneName);
        // While the unveil runs, the transition may only end after its slogan is done.
        Level.Until(() => {
            Assert.True(transition.hasTransition || transition.text.sloganDone);
            return !transition.hasTransition;
        }, 600);
        Assert.Equal("", transition.text.text.text);
        Assert.Same(SoundtrackManager.Instance.normalState, SoundtrackManager.Instance.soundtrackMixer.snapshot);
        Assert.NotNull(Level.Player);
        Assert.False(PlayerStatsManager.Frozen);
    }
}
