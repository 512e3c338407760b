using UnityEngine;

/// <summary>
/// A grid of tiles. Tile (i, j) stands at world (i * TileSize, 0, j * TileSize); min is where the
/// room solver puts tile (0, 0).
/// </summary>
[System.Serializable]
public class Tilemap {
    public int SizeX;
    public int SizeY;
    public int MinX;
    public int MinY;
    public Tile[] tiles;

    public int TileSize { get { return LevelConstants.TILE_SIZE; } }

    public Tilemap(int sizeX, int sizeY, int minX, int minY) {
        SizeX = sizeX;
        SizeY = sizeY;
        MinX = minX;
        MinY = minY;
        tiles = new Tile[sizeX * sizeY];
    }

    bool Contains(int x, int y) {
        return x >= 0 && y >= 0 && x < SizeX && y < SizeY;
    }

    /// <summary>
    /// Null for an empty cell or one outside the map.
    /// </summary>
    public Tile GetTile(int x, int y) {
        return Contains(x, y) ? tiles[x + y * SizeX] : null;
    }

    /// <summary>
    /// Cells outside the map are ignored; keepExisting leaves an occupied cell as it is.
    /// </summary>
    public void PutTile(Tile tile, int x, int y, bool keepExisting) {
        if (!Contains(x, y) || (keepExisting && GetTile(x, y) != null)) return;
        tiles[x + y * SizeX] = tile;
    }

    /// <summary>
    /// Keeps every tile that still fits.
    /// </summary>
    public void Resize(int sizeX, int sizeY) {
        var old = this.tiles;
        int oldX = SizeX, oldY = SizeY;
        SizeX = sizeX;
        SizeY = sizeY;
        tiles = new Tile[sizeX * sizeY];
        for (int x = 0; x < Mathf.Min(oldX, sizeX); x++) {
            for (int y = 0; y < Mathf.Min(oldY, sizeY); y++) {
                tiles[x + y * sizeX] = old[x + y * oldX];
            }
        }
    }

    /// <summary>
    /// The tile {x, y} nearest a position on the XZ plane: from the room solver's space, or from the
    /// map's own space when local.
    /// </summary>
    public int[] RoundToNearestTile(Vector3 position, bool local) {
        float x = local ? position.x : position.x - MinX;
        float y = local ? position.z : position.z - MinY;
        return new[] { Mathf.RoundToInt(x / TileSize), Mathf.RoundToInt(y / TileSize) };
    }
}
