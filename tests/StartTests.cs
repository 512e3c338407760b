/*
 * Drives the text command interface: a line with a frame count, axis settings and button names
 * steps the game and returns a status line, map prints the level as characters, and unrecognised
 * input is rejected.
 */
using UnityEngine;
using Xunit;

public class StartTests {
    [Fact]
    public void AFramesLineMovesThePlayerAndMapPrintsTheLevel() {
        Engine.Reset();
        Program.Start(1);
        Program.Execute("400");
        var before = Level.Player.transform.position;
        var status = Program.Execute("60 Vertical=1 Jump");
        var after = Level.Player.transform.position;
        Assert.True((after - before).magnitude > 1);
        Assert.Equal($"frame 461 scene Forest player {after} health 6 coins 0", status);
        var map = Program.Execute("map");
        // The map holds exactly one @, a row enclosed by # with dots between, and at least one
        // slash.
        Assert.Single(map, '@');
        Assert.Contains("#.......#", map);
        Assert.Contains('/', map);
        // An unknown word and an axis value that is not a number both produce an unknown command
        // reply.
        Assert.StartsWith("unknown command", Program.Execute("fly"));
        Assert.StartsWith("unknown command", Program.Execute("10 Vertical=abc"));
    }
}
