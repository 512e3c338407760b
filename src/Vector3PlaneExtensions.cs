using UnityEngine;

namespace Vector3PlaneExtensions {
    public static class Vector3PlaneExtension {
        /// <summary>
        /// The vector flattened onto the XZ plane.
        /// </summary>
        public static Vector3 xz(this Vector3 v) {
            return new Vector3(v.x, 0, v.z);
        }
    }
}
