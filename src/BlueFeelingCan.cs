/*
 * A Can that, when acquired, adds one heart container and two health.
 */
using UnityEngine;

public class BlueFeelingCan : Can {
    public override void OnAquire() {
        PlayerStatsManager.HeartContainers++;
        PlayerStatsManager.Instance.health += 2;
    }
}
