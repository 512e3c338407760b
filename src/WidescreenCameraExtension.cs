/*
 * A camera extension that shows the widescreen effect while the camera is focused and hides it
 * when focus stops.
 */
using UnityEngine;

public class WidescreenCameraExtension : ThirdPersonCamera.Extension
{
    public override void OnFocus()
    {
        Widescreen.Show();
    }

    public override void OnStopFocus()
    {
        Widescreen.Hide();
    }
}
