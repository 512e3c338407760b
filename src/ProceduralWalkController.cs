/*
 * Declares a component class with no fields or methods of its own.
 */
using UnityEngine;

public class ProceduralWalkController : MonoBehaviour {
}
