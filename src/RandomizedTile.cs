/*
 * Tile asset that renders each cell as a new copy of a randomly chosen prefab, optionally turned
 * about Y to a random angle.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class RandomizedTile : Tile
{
    public GameObject[] possibleGameObjects;
    public bool QuantizeRotation = false;
    public bool RandomizeRotation = true;

    public override GameObject GetObjectToRender(Tilemap mapToRenderTo , int x , int y)
    {
        // The int Range excludes its upper bound, so every index is valid; an empty array throws.
        var objectToInstantiate = Instantiate(possibleGameObjects[UnityEngine.Random.Range(0, possibleGameObjects.Length)]);
        // QuantizeRotation alone changes nothing; it only limits the random angle to quarter
        // turns.
        if(QuantizeRotation && RandomizeRotation)
        {
            int[] possibleRotations = new int[]{0,90,180,270};
            Vector3 currentRotations = objectToInstantiate.transform.eulerAngles;
            objectToInstantiate.transform.rotation = Quaternion.Euler(currentRotations.x,possibleRotations[UnityEngine.Random.Range(0, 4) ],currentRotations.z);
        }
        else if(RandomizeRotation)
        {
            Vector3 currentRotations = objectToInstantiate.transform.eulerAngles;
            // X and Z are kept, and the int overload gives whole degrees from 0 to 359.
            objectToInstantiate.transform.rotation = Quaternion.Euler(currentRotations.x,UnityEngine.Random.Range(0,360),currentRotations.z);
        } 
        return objectToInstantiate;
    }
}
