/*
 * Stores a hallway's path as ordered keypoints and draws it as gizmo lines between neighbouring
 * points; with fewer than two points it draws nothing.
 */
using UnityEngine;

public class Hallway
{
    public Vector3[] keypoints;

    public GameObject renderedHallway;

    public Hallway(Vector3[] keypoints)
    {
        this.keypoints = keypoints;
    }

    public void DrawGizmos()
    {
        for (int i = 1; i < keypoints.Length; i++)
        {
            Gizmos.DrawLine(
                keypoints[i - 1],
                keypoints[i]
                );
        }
    }
}
