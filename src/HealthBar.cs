/*
 * Shows player health as containers worth two points each, rebuilding them whenever
 * PlayerStatsManager.Health changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
    public GameObject[] cans;
    public GameObject fullCan, halfCan, emptyCan;
    public GridLayoutGroup layout;

    public int displayedHealth;

    void Start() {
        displayedHealth = PlayerStatsManager.Health;
        UpdateHealthDisplay();
    }

    public void Update() {
        if(displayedHealth != PlayerStatsManager.Health) {
            displayedHealth = PlayerStatsManager.Health;
            UpdateHealthDisplay();
        }
    }

    /// <summary>
    /// All old containers are destroyed first. One new container is then made for each heart
    /// container, and 2 is taken off the remaining health for each one.
    /// </summary>
    public void UpdateHealthDisplay() {
        for(int i = 0; i < cans.Length; i++) {
            Destroy(cans[i]);
        }

        // At zero or less health, no containers are rebuilt.
        if(displayedHealth <= 0) return;

        var newCans = new GameObject[PlayerStatsManager.HeartContainers];
        int health = displayedHealth;

        for(int i = 0; i < newCans.Length; i++) {
            GameObject go;
            // With health 5 and three containers: 5 gives full, 3 gives full, and 1 gives half.
            if(health >= 2) {
                go = Instantiate(fullCan);
            } else if(health == 1) {
                go = Instantiate(halfCan);
            } else {
                go = Instantiate(emptyCan);
            }
            health -= 2;
            go.transform.SetParent(transform);
            newCans[i] = go;
        }

        cans = newCans;
    }
}
