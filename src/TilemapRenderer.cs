/*
 * Turns a Tilemap into scene objects over several frames: the coroutine walks x then y, places
 * each non-null tile's new object at (x * TileSize, 0, y * TileSize) and yields after every batch.
 */
using UnityEngine;
using System.Collections;

public class TilemapRenderer {
    private Tilemap map;

    public TilemapRenderer(Tilemap map) {
        this.map = map;
    }

    /// <summary>
    /// Puts each tile's object at its world position under parent, a frame after every batch.
    /// </summary>
    public IEnumerator RenderIntoInBatches(GameObject parent, int batch) {
        int rendered = 0;
        for (int x = 0; x < map.SizeX; x++) {
            for (int y = 0; y < map.SizeY; y++) {
                Tile tile = map.GetTile(x, y);
                if (tile == null)
                    continue;
                GameObject go = tile.GetObjectToRender(map, x, y);
                go.transform.position = new Vector3(x * map.TileSize, 0, y * map.TileSize);
                go.transform.SetParent(parent.transform);
                // batch must be above zero; with zero, the modulo throws.
                if (++rendered % batch == 0)
                    yield return null;
            }
        }
    }
}
