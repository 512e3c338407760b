/*
 * Singleton that spawns a random weapon prefab at a given position. On first access, Instance
 * creates the provider from the "Weapon Provider" resource prefab.
 */
using System;
using UnityEngine;

public class WeaponProvider : MonoBehaviour {

    public Weapon[] weapons;
    public static WeaponProvider _instance;

    /// <summary>
    /// The integer Random.Range excludes its maximum, so three prefabs give index 0, 1 or 2.
    /// </summary>
    public Weapon GetWeapon(Vector3 position)
    {
        // An empty weapons array always throws.
        return Instantiate(weapons[UnityEngine.Random.Range(0, weapons.Length)].gameObject, position, Quaternion.identity).GetComponent<Weapon>();
    }

    public static WeaponProvider Instance
    {
        get
        {
            // Unity's null check is also true for a destroyed instance, which gets recreated.
            if (_instance == null)
            {
                _instance = Instantiate<GameObject>(Resources.Load<GameObject>("Weapon Provider")).GetComponent<WeaponProvider>();
            }
            return _instance;
        }
    }
}
