/*
 * Holds a room template's tile layers, enemies, tileset and soundtrack, with size properties that
 * keep every layer matching the room size.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonRoom : MonoBehaviour {
    public List<Tilemap> layers = new List<Tilemap>();
    public Enemy[] enemies;
    public Vector2 Push;
    public Tileset TileSet;
    public AudioClip soundtrack;

    [SerializeField]
    private int _sizeX = 10;
    [SerializeField]
    private int _sizeY = 10;

    /// <summary>
    /// Fixed at LevelConstants.TILE_SIZE, the factor DungeonRoomController also uses when
    /// converting exits to world space.
    /// </summary>
    public int TileSize { get { return LevelConstants.TILE_SIZE; } }

    public int SizeX {
        get {
            return _sizeX;
        }
        set {
            // Setting the same value does nothing; otherwise each layer is resized to the new
            // width with the current height, and SizeY does the reverse.
            if (value == _sizeX) return;
            _sizeX = value;
            foreach (var layer in layers) {
                layer.Resize(_sizeX, _sizeY);
            }
        }
    }

    public int SizeY {
        get {
            return _sizeY;
        }
        set {
            if (value == _sizeY) return;
            _sizeY = value;
            foreach (var layer in layers) {
                layer.Resize(_sizeX, _sizeY);
            }
        }
    }
}
