/*
 * Bobs the object up and down around its starting local height.
 */
using UnityEngine;

public class Hover : MonoBehaviour {

    public float phase;
    public float start;
    public float amount = 2;

    void Start() {
        start = this.transform.localPosition.y;
    }

    void Update() {
        var pos = transform.localPosition;
        // At 0.1 rad/s, one bob takes about 63 seconds and moves amount units above and below the
        // start.
        pos.y = start + Mathf.Sin(Time.time * 0.1f + phase)*amount;
        transform.localPosition = pos;
    }
}
