/*
 * Makes a material flash while enabled and holds it at 80% brightness when disabled.
 */
using UnityEngine;

public class FlickerController : MonoBehaviour {
    bool toggle;
    public bool enable;
    public Material mat;

    void Update () {
        if(enable) {
            HSBColor color = new HSBColor(mat.color); 
            // Brightness alternates between 0.8 and 1 every frame, so the flash rate follows the
            // frame rate.
            color.b = toggle ? 0.8f : 1;
            mat.color = color.ToColor();
            toggle = !toggle;
        } else {
            HSBColor color = new HSBColor(mat.color); 
            color.b = 0.8f;
            mat.color = color.ToColor();
        }
    }
}
