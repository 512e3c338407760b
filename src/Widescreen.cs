/*
 * Slides cinematic bars in or out by easing their vertical scale toward the engaged state.
 */
using UnityEngine;

public class Widescreen: PrefabSingleton<Widescreen> {

    public bool engaged;
    public float onOff;

    public RectTransform topBar;
    public RectTransform bottomBar;

    void Update() {
        // A 0.1 lerp each frame eases the bars. From 0, they reach 1 − 0.9^10 ≈ 0.65 after ten
        // frames and never land exactly on the target.
        onOff = Mathf.Lerp(onOff, engaged ? 1 : 0, 0.1f);

        topBar.localScale = new Vector3(1, onOff, 1);
        bottomBar.localScale = new Vector3(1, onOff, 1);
    }

    public static void Show() {
        Instance.engaged = true;
    }

    public static void Hide() {
        Instance.engaged = false;
    }
}
