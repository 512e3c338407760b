/*
 * Holds a list of spawn point transforms.
 */
using UnityEngine;

public class ExtractoMart : MonoBehaviour {
    public Transform[] spawns;
}
