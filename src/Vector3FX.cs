using UnityEngine;

public static class Vector3FX {
    /// <summary>
    /// Eases out: fast at the start, slowing to a stop at b.
    /// </summary>
    public static Vector3 Sinerp(Vector3 a, Vector3 b, float t) {
        return Vector3.Lerp(a, b, Mathf.Sin(t * Mathf.PI * 0.5f));
    }
}
