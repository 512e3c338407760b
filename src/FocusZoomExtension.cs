/*
 * A camera extension that overrides the field of view to 45 while focused and resets to the base
 * zoom when focus stops.
 */
using UnityEngine;

public class FocusZoomExtension : ThirdPersonCamera.Extension
{
    public override void OnFocus()
    {
        thirdPersonCamera.ZoomOverride(45);
    }

    public override void OnStopFocus()
    {
        thirdPersonCamera.ResetZoom();
    }
}
