/*
 * Checks small components in seed-3 levels: hover bobbing, a coin's spin, the player's flicker, a
 * particle burst that removes itself, tile rotation, the level grid's cells, footstep sounds and a
 * spawn point placing the player. The particle test seeds Unity's random generator so the emitted
 * count is known in advance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests {
    [Fact]
    public void HoverBobsAndSpinSlowlyTurnsTheirObjects() {
        Level.Start(3);
        var hover = new GameObject("Hover").AddComponent<Hover>();
        hover.phase = Mathf.PI / 2;
        Engine.Step(2);
        // The expected height is 2·sin(0.1·Time.time + phase), read at the current frame time.
        Assert.Equal(2 * Mathf.Sin(Time.time * 0.1f + hover.phase), hover.transform.localPosition.y, 4);
        var coin = Object.Instantiate(Resources.Load<GameObject>("Coin"));
        Engine.Step();
        var turn = coin.transform.rotation;
        Engine.Step();
        Assert.NotEqual(turn.eulerAngles, coin.transform.rotation.eulerAngles);
    }

    [Fact]
    public void FlickerAlternatesBrightnessOnlyWhileEnabled() {
        Level.Start(3);
        var flicker = Level.Player.GetComponent<FlickerController>();
        var body = Level.Player.GetComponentsInChildren<Renderer>()[0];
        flicker.enable = true;
        Engine.Step();
        float first = new HSBColor(body.sharedMaterial.color).b;
        Engine.Step();
        // Disabled, the flicker rests at 0.8. The two enabled frames must sum to 1.8, so they
        // alternate between 0.8 and 1.0.
        Assert.Equal(1.8f, first + new HSBColor(body.sharedMaterial.color).b, 4);
        flicker.enable = false;
        Engine.Step(2);
        Assert.Equal(0.8f, new HSBColor(body.sharedMaterial.color).b, 4);
    }

    [Fact]
    public void LuckyShlarmEmitsThenRemovesItself() {
        Level.Start(3);
        // Its emitter takes floor(3 x the first value drawn): a seed whose first value gives 2.
        Random.InitState(Enumerable.Range(0, 100).First(s => { Random.InitState(s); return Random.value >= 2 / 3f; }));
        LuckyShlarm.At(Vector3.zero);
        Engine.Step();
        var shlarm = Object.FindObjectsOfType<LuckyShlarm>().Last();
        Assert.Equal(2, shlarm.emitters[0].particleCount);
        Engine.Step(61);
        Assert.True(shlarm == null);
    }

    [Fact]
    public void RandomizedTilesTurnOnlyAboutTheirUpAxis() {
        Level.Start(3);
        var floors = Object.FindObjectsOfType<BoxCollider>().Where(c => c.name == "Floor" && c.transform.parent != null).ToArray();
        // Every level floor tile's yaw must be a multiple of 90, and at least two distinct yaws
        // must appear among them.
        foreach (var floor in floors) Assert.Equal(0, floor.transform.eulerAngles.y % 90, 2);
        Assert.True(floors.Select(f => Mathf.RoundToInt(f.transform.eulerAngles.y)).Distinct().Count() > 1);
        var tile = new RandomizedTile { possibleGameObjects = new[] { Resources.Load<GameObject>("Coin") } };
        var turned = tile.GetObjectToRender(null, 0, 0).transform.eulerAngles;
        // With x plus z near zero and a whole-number y, the rendered object is turned only about
        // its up axis.
        Assert.Equal(0, turned.x + turned.z, 3);
        Assert.Equal(System.MathF.Round(turned.y), turned.y, 3);
    }

    [Fact]
    public void LevelGridKeepsOneObjectACell() {
        Level.Start(3);
        var grid = new GameObject("Grid").AddComponent<LevelGrid>();
        var tile = new GameObject("Tile");
        Assert.False(grid.HasTile(new Vector3(-0.5f, 0, 3)));
        grid.RegisterTile(new Vector3(-0.5f, 0, 3), tile);
        Assert.True(grid.HasTile(new Vector3(-0.9f, 0, 3.9f)));
        // The point (-0.5, 0, 3) lands in cell [149][153], and (-0.9, 0, 3.9) shares that cell.
        // Both fit flooring each coordinate and adding 150.
        Assert.Same(tile, grid.grid[149][153]);
        grid.ClearTile(new Vector3(-0.5f, 0, 3));
        Engine.Step();
        Assert.False(grid.HasTile(new Vector3(-0.5f, 0, 3)));
    }

    [Fact]
    public void FootstepsSoundAndASpawnPutsThePlayerAboveIt() {
        Level.Start(3);
        var footsteps = Level.Player.GetComponent<FootstepSoundPlayer>();
        footsteps.Footstep();
        // The recorded one-shots must equal the provider's clip list exactly.
        Assert.Equal(footsteps.provider.clips, footsteps.source.oneShots);
        Object.Instantiate(Object.FindObjectOfType<PlayerSpawn>().gameObject, new Vector3(5, 0, 7), Quaternion.identity);
        Engine.Step();
        // A new spawn at (5,0,7) must put the player one unit above it within a frame.
        Assert.True(Vector3.Distance(new Vector3(5, 1, 7), Level.Player.transform.position) < 0.1f);
    }
}
