/*
 * Runs the third-person controller through the engine's stepped frame loop and checks
 * camera-relative movement, jumping, the frozen state and how extenders take exclusive hold of the
 * controller. Each test starts level 3 and advances frames with Engine.Step, so every assertion
 * reads state after a known number of frames.
 */
using UnityEngine;
using Xunit;

public class MovementTests {
    /// <summary>
    /// Added as a component next to the controller, it counts move and post-update callbacks and
    /// tracks whether it currently holds the controller.
    /// </summary>
    class Holder : ThirdPersonController.Extender {
        public int moves, updates;
        public bool holds;
        public override void OnMove() { moves++; }
        public override void AfterControllerUpdate() { updates++; }
        public override void OnSeize() { holds = true; }
        public override void OnSeizeReleased() { holds = false; }
    }

    [Fact]
    public void MovesRelativeToTheCameraUpToItsTopSpeedAndJumpsOnlyFromTheGround() {
        Level.Start(3);
        var player = Level.Player.transform;
        var controller = player.GetComponent<ThirdPersonController>();
        var holder = player.gameObject.AddComponent<Holder>();
        // 300 idle frames let the player settle before anything is measured, and with the 30
        // moving frames they make up the 330 updates expected below.
        Engine.Step(300);
        // Forward is the camera's view flattened onto the ground, the direction a Vertical input
        // of 1 must move the player.
        var forward = Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up).normalized;
        var start = player.position;
        Engine.SetAxis("Vertical", 1);
        Engine.Step(30);
        Engine.SetAxis("Vertical", 0);
        var moved = player.position - start;
        Assert.True(Vector3.Dot(moved.normalized, forward) > 0.99f, moved + " " + forward);
        // Distance is bounded from both sides, so movement must neither stall nor exceed the top
        // speed limit.
        Assert.True(moved.magnitude > 1 && moved.magnitude < controller.XZMaxSpeed * 0.5f);
        // OnMove fires on most frames, while AfterControllerUpdate fires once for each of the 330
        // stepped frames.
        Assert.True(holder.moves > 250 && holder.updates == 330);

        Level.Press("Jump");
        Engine.Step(35);
        float height = player.position.y;
        Assert.True(height > 0.5f);
        // A second press while airborne must not lift the player again, so y is expected to be
        // below the height after the first jump.
        Level.Press("Jump");
        Assert.True(player.position.y < height);
        Level.Until(() => player.GetComponent<CharacterController>().isGrounded, 120);
        Assert.Equal(0, player.position.y, 2);

        // With stats frozen, neither axis input nor a jump may move the player at all.
        PlayerStatsManager.Frozen = true;
        start = player.position;
        Engine.SetAxis("Vertical", 1);
        Level.Press("Jump");
        Engine.Step(30);
        Assert.Equal(start, player.position);
    }

    [Fact]
    public void OnlyOneExtenderHoldsTheControllerAtATime() {
        Level.Start(3);
        var controller = Level.Player.GetComponent<ThirdPersonController>();
        var first = Level.Player.AddComponent<Holder>();
        var second = Level.Player.AddComponent<Holder>();
        // A plain Seize does not take the controller from its holder, a forced Seize does, and
        // once released the controller can be seized again.
        controller.Seize(first);
        controller.Seize(second);
        Assert.True(first.holds);
        Assert.False(second.holds);
        controller.ReleaseSeize(second);
        controller.Seize(second, true);
        Assert.False(first.holds);
        Assert.True(second.holds);
        controller.ReleaseSeize(second);
        controller.Seize(first);
        Assert.True(first.holds);
    }
}
