/*
 * Drives camera shake and roll from one lazily created object that persists across scene loads.
 * Shake and Twist only set a value, and Update applies it to the main camera each frame while
 * shrinking it.
 */
using UnityEngine;

public class CameraFX: MonoBehaviour {
    static CameraFX _instance;
    public static CameraFX Instance {
        get {
            if(_instance == null) {
                var go = new GameObject("Camera FX");
                _instance = go.AddComponent<CameraFX>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public float shakeAmount;

    public Quaternion originalRotation;
    public float twist;

    public void Update() {
        // Shake shrinks by 0.8 per frame. Shake(1) stays above the 0.01 cutoff for 20 frames,
        // since 0.8^21 ≈ 0.009.
        shakeAmount *= 0.8f;
        twist *= 0.95f;
        if(shakeAmount > 0.01f) Camera.main.transform.localPosition = Random.insideUnitSphere * shakeAmount;
        // The roll is written every frame, even when twist is near zero, so it replaces any other
        // local rotation on the camera.
        Camera.main.transform.localRotation = Quaternion.Euler(0,0, twist);
    }

    public static void Twist(float angle) {
        Instance.twist = angle;
    }

    public static void Shake(float amount) {
        Instance.shakeAmount = amount;
    }
}
