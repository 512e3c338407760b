/*
 * Drives the game from text lines. Main seeds the game and loads the scene through Start, then
 * prints Execute's reply to each input line. Execute checks a whole command before touching input,
 * zeroes the axes, applies the named axes and buttons, steps the engine, releases the buttons and
 * returns Status. Map prints the Dungeon's first tilemap layer with doors, live enemies and the
 * player overlaid.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game headless and runs the commands read from standard input:
/// "N [Axis=value ...] [Button ...]" runs N frames with those held, then prints the status;
/// "map" prints the dungeon's first layer.
/// </summary>
public static class Program {
    /// <summary>
    /// Zeroed before each frame command, while buttons are released after one, so neither carries
    /// into the next command.
    /// </summary>
    static readonly string[] axes = { "Horizontal", "Vertical", "LookHorizontal", "LookVertical" };
    static readonly string[] buttons = { "Jump", "Use", "Attack" };

    public static void Main(string[] args) {
        Start(args.Length > 0 ? int.Parse(args[0]) : 1);
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Execute(line));
    }

    /// <summary>
    /// Seeds Random, registers the assets and the "Forest" scene, and loads it.
    /// </summary>
    public static void Start(int seed) {
        UnityEngine.Random.InitState(seed);
        Prefabs.Register();
        // Prefabs.Register must run first, since it registers the "Forest" scene this load names.
        SceneManager.LoadSceneAsync("Forest");
        Engine.Step();
    }

    public static string Execute(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        if (words[0] == "map") return Map();
        // The check runs before any input changes, so a rejected command such as "5 Vertical=fast"
        // leaves input as it was; invariant culture parses "0.5" under any locale.
        if (!int.TryParse(words[0], out int frames) || words.Skip(1).Any(word => word.Split('=') is var pair && pair.Length == 2
            && !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _))) return "unknown command: " + line;
        foreach (var axis in axes) Engine.SetAxis(axis, 0);
        foreach (var word in words.Skip(1)) {
            var pair = word.Split('=');
            // A word with exactly one '=' sets an axis; every other word is taken as a button
            // name.
            if (pair.Length == 2) Engine.SetAxis(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
            else Engine.SetButton(word, true);
        }
        Engine.Step(frames);
        foreach (var button in buttons) Engine.SetButton(button, false);
        return Status();
    }

    static string Status() {
        var player = GameObject.FindGameObjectWithTag("Player");
        return string.Format(CultureInfo.InvariantCulture, "frame {0} scene {1} player {2} health {3} coins {4}",
            Time.frameCount, Engine.SceneName, player == null ? "-" : player.transform.position.ToString(),
            PlayerStatsManager.Health, PlayerStatsManager.Coins);
    }

    /// <summary>
    /// One character a tile: # wall, . floor, S spawn, D exit, / open door, + closed door,
    /// @ the player, e a live enemy.
    /// </summary>
    static string Map() {
        var dungeon = UnityEngine.Object.FindObjectOfType<Dungeon>();
        if (dungeon == null || dungeon.map.Count == 0) return "no map";
        var layer = dungeon.map[0];
        var grid = new char[layer.SizeY, layer.SizeX];
        for (int y = 0; y < layer.SizeY; y++) {
            for (int x = 0; x < layer.SizeX; x++) {
                var tile = layer.GetTile(x, y);
                // Door and spawn tiles are told apart by type before the wall comparison; any
                // other non-null tile prints as floor.
                grid[y, x] = tile == null ? ' ' : tile is DungeonDoorTile ? 'D' : tile is DungeonSpawnTile ? 'S' : tile == dungeon.hallwayTheme.WallTile ? '#' : '.';
            }
        }
        void Mark(Vector3 position, char c) {
            // Positions are divided by TileSize and rounded to the nearest index; marks outside
            // the grid are dropped.
            int x = Mathf.RoundToInt(position.x / layer.TileSize), y = Mathf.RoundToInt(position.z / layer.TileSize);
            if (x >= 0 && y >= 0 && x < layer.SizeX && y < layer.SizeY) grid[y, x] = c;
        }
        // Overlays go doors, then enemies, then the player, so the player's mark wins a shared
        // cell.
        foreach (var door in UnityEngine.Object.FindObjectsOfType<Door>()) Mark(door.transform.position, door.blocker.enabled ? '+' : '/');
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => !e.dead)) Mark(enemy.transform.position, 'e');
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) Mark(player.transform.position, '@');
        var text = new StringBuilder();
        // Rows print from the highest y down, so the map reads with +z upward; trailing blanks and
        // fully blank rows are dropped.
        for (int y = layer.SizeY - 1; y >= 0; y--) {
            var row = new string(Enumerable.Range(0, layer.SizeX).Select(x => grid[y, x]).ToArray()).TrimEnd();
            if (row.Length > 0) text.AppendLine(row);
        }
        return text.ToString().TrimEnd();
    }
}
