/*
 * Checks the camera in seed-3 levels. The third-person rig must stay inside the start room and
 * orbit on look input. It narrows the field of view under widescreen bars near the vending machine
 * and settles at a fixed pose near the portal. CameraFX shake and twist act on the lens under the
 * rig and decay, and a lofty controller tracks a fixed offset and zooms on a focus.
 */
using UnityEngine;
using Xunit;

public class CameraTests {
    /// <summary>
    /// Drops the height so offsets are compared only on the ground plane.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    [Fact]
    public void FollowsClearOfWallsOrbitsAndFocusesOrHoldsStillInItsZones() {
        Level.Start(3);
        var camera = ThirdPersonCamera.Current;
        var player = Level.Player.transform;
        Engine.Step(300);
        var room = Level.Room("Start Room").collider.bounds;
        // Using y=1 tests only the camera's horizontal position against the room bounds, so its
        // height cannot put it outside.
        Assert.True(room.Contains(new Vector3(camera.transform.position.x, 1, camera.transform.position.z)));
        var offset = Flat(camera.transform.position - player.position);
        Assert.True(offset.magnitude > 3);
        Engine.SetAxis("LookHorizontal", 1);
        Engine.Step(30);
        Engine.SetAxis("LookHorizontal", 0);
        Engine.Step(120);
        // A dot product below 0.9 between the old and new ground offsets means the camera swung
        // more than about 26 degrees around the player.
        Assert.True(Vector3.Dot(offset.normalized, Flat(camera.transform.position - player.position).normalized) < 0.9f);

        var machine = Object.FindObjectOfType<VendingMachine>().transform;
        player.position = machine.position + new Vector3(3, 0, 0);
        Engine.Step(60);
        Assert.True(Widescreen.Instance.engaged);
        Assert.InRange(Camera.main.fieldOfView, 45, 46);
        player.position = machine.position + new Vector3(6, 0, 0);
        Engine.Step(60);
        Assert.False(Widescreen.Instance.engaged);
        Assert.InRange(Camera.main.fieldOfView, 59, 60);

        var portal = Object.FindObjectOfType<Portal>().transform;
        player.position = portal.position + new Vector3(2, 0, 0);
        Engine.Step(200);
        // Near the portal, the camera must settle 6 up and 6 back from the portal itself, not from
        // the player.
        Assert.True(Vector3.Distance(portal.position + new Vector3(0, 6, -6), camera.transform.position) < 0.1f);
    }

    [Fact]
    public void CameraFXShakesAndTwistsTheMainCameraAndBothDecay() {
        Level.Start(3);
        CameraFX.Shake(1);
        CameraFX.Twist(10);
        Engine.Step();
        var lens = Camera.main.transform;
        Assert.InRange(lens.localPosition.magnitude, 0.001f, 0.8f);
        // The twist shows as the lens's z roll: a twist of 10 reads 9.5 after one frame.
        Assert.Equal(9.5f, lens.localRotation.eulerAngles.z, 2);
        // The rig that holds the lens still follows the player and looks at them.
        Engine.Step(60);
        var rig = ThirdPersonCamera.Current.transform;
        var player = Level.Player.transform.position;
        Assert.Same(rig, lens.parent);
        Assert.InRange(Vector3.Distance(rig.position, player), 3, 12);
        Assert.True(Vector3.Dot(rig.forward, (player - rig.position).normalized) > 0.9f);
        Engine.Step(40);
        Assert.True(CameraFX.Instance.shakeAmount < 0.01f);
        Assert.True(CameraFX.Instance.twist < 2);
    }

    [Fact]
    public void LoftyCameraFollowsWithItsOffsetAndZoomsOnAFocus() {
        Level.Start(3);
        // Removes the third-person controller so it does not also move the view while the lofty
        // rig is tested.
        Object.Destroy(ThirdPersonCamera.Current);
        var player = Level.Player.transform;
        var rig = new GameObject("Lofty").AddComponent<LoftyCameraController>();
        rig.transform.position = player.position + new Vector3(0, 6, -6);
        Engine.Step();
        player.position += new Vector3(2, 0, 0);
        Engine.Step(120);
        Assert.True(Vector3.Distance(player.position + new Vector3(0, 6, -6), rig.transform.position) < 0.1f);
        Assert.True(Vector3.Dot(rig.transform.forward, (player.position - rig.transform.position).normalized) > 0.99f);
        rig.focus = Object.FindObjectOfType<Portal>().transform;
        Engine.Step(60);
        Assert.InRange(Camera.main.fieldOfView, 20, 21);
    }
}
