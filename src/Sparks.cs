using UnityEngine;

/// <summary>
/// The sparks of a blocked blow; the asset removes itself like LuckyShlarm.
/// </summary>
public static class Sparks {
    public static void At(Vector3 position) {
        Object.Instantiate(Resources.Load<GameObject>("Sparks"), position, Quaternion.identity);
    }
}
