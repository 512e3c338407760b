/*
 * A collectible that spins every frame and can be collected while a Player-tagged collider is
 * inside its trigger. Pressing Use then shows its title and description, runs the subclass's
 * OnAquire hook, calls LuckyShlarm at its position and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class Can : MonoBehaviour {
    public string Title;
    public string Description;
    public GameObject CanObject;
    public bool CanAquire;

    public void Start()
    {
        LuckyShlarm.At(CanObject.transform.position);
    }

    public void Update()
    {
        // Turns 3 degrees about local z per frame, so spin speed follows frame rate.
        CanObject.transform.localRotation *= Quaternion.Euler(0, 0, 3);

        if (CanAquire && PlayerManager.Player.GetButtonDown("Use"))
        {
            Aquire();
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            CanAquire = true;
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            CanAquire = false;
        }
    }

    

    public void Aquire()

    {
        CanPickupUI.ShowUI(Title, Description);
        OnAquire();

        LuckyShlarm.At(CanObject.transform.position);
        Destroy(gameObject);
    }


    public abstract void OnAquire();
}
