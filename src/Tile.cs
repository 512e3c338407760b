using UnityEngine;

/// <summary>
/// One cell of a Tilemap; rendering it makes a new instance of its object.
/// </summary>
public class Tile : ScriptableObject {
    public GameObject prefab;

    public Tile() {
    }

    public virtual GameObject GetObjectToRender(Tilemap mapToRenderTo, int x, int y) {
        return Instantiate(prefab);
    }
}
