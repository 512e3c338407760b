/*
 * Lets a player standing in its trigger spend one coin to get a random can, once per machine.
 */
using UnityEngine;

public class VendingMachine : MonoBehaviour {

    public GameObject outOfOrderSign;
    public bool canDispense;
    public bool hasDispensed;

    public Transform canDispenseTarget;
    public Can[] cans;

    public void Start() {
        outOfOrderSign.SetActive(false);
    }

    public void Dispense() {
        // The coin is taken before the can appears. Update allows this only when Coins is above
        // zero.
        PlayerStatsManager.Coins--;
        hasDispensed = true;
        LuckyShlarm.At(outOfOrderSign.GetComponent<Renderer>().bounds.center);
        // The sign switches on after use and hasDispensed blocks further dispensing.
        outOfOrderSign.SetActive(true);
        Instantiate(cans[Random.Range(0, cans.Length)], canDispenseTarget.position, Quaternion.identity);
    }

    public void Update() {
        if(!canDispense || hasDispensed) return;

        if(PlayerStatsManager.Coins <= 0) return;

        // GetButton is true on every frame the button is held, but hasDispensed limits the machine
        // to one can.
        if(PlayerManager.Player.GetButton("Use")) {
            Dispense();
        }

    }

    public void OnTriggerEnter(Collider col) {
        if(col.tag == "Player") {
            canDispense = true;
        }
    }

    public void OnTriggerExit(Collider col) {
        if(col.tag == "Player") {
            canDispense = false;
        }
    }
}
