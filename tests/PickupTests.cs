/*
 * Checks pickups: coins collected by touch, the vending machine's coin-for-can trade with its
 * effect on stats and UI, and dropping, picking up and throwing weapons. Each test places the
 * player by writing its transform directly, then steps a few frames so the game reacts to the new
 * position.
 */
using UnityEngine;
using Xunit;

public class PickupTests {
    [Fact]
    public void ACoinTouchedByThePlayerIsCounted() {
        Level.Start(3);
        // The coin starts 3 units away and is not touched after Step(2), so the count stays 0
        // until the player moves 2.5 units closer.
        Coin.At(Level.Player.transform.position + new Vector3(3, 1, 0));
        Engine.Step(2);
        var coin = Object.FindObjectOfType<Coin>();
        Assert.Equal(0, PlayerStatsManager.Coins);
        Level.Player.transform.position += new Vector3(2.5f, 0, 0);
        Engine.Step(3);
        Assert.Equal(1, PlayerStatsManager.Coins);
        // Unity overloads == so a destroyed object compares equal to null.
        Assert.True(coin == null);
    }

    [Fact]
    public void TheVendingMachineTakesACoinForOneCanWhoseUseShowsItAndFillsOneMoreContainer() {
        Level.Start(3);
        var machine = Object.FindObjectOfType<VendingMachine>();
        Assert.False(machine.outOfOrderSign.activeSelf);
        Level.Player.transform.position = machine.transform.position + new Vector3(0, 0, 1.8f);
        Engine.Step(3);
        // With zero coins a Use press at the machine dispenses nothing.
        Level.Press("Use");
        Assert.Null(Object.FindObjectOfType<Can>());

        // Of two coins one is spent and one remains, and the machine then shows its out-of-order
        // sign.
        PlayerStatsManager.Coins = 2;
        Level.Press("Use");
        Assert.Equal(1, PlayerStatsManager.Coins);
        Assert.True(machine.outOfOrderSign.activeSelf);
        var can = Object.FindObjectOfType<BlueFeelingCan>();
        Assert.Equal(machine.canDispenseTarget.position, can.transform.position);
        // Using the dispensed can costs no coin; it raises HeartContainers to 4 and Health to 8,
        // two points per container.
        Level.Press("Use");
        Assert.Equal(1, PlayerStatsManager.Coins);
        Assert.True(can == null);
        Assert.Null(Object.FindObjectOfType<Can>());
        Assert.Equal(4, PlayerStatsManager.HeartContainers);
        Assert.Equal(8, PlayerStatsManager.Health);
        Assert.Equal("BLUE FEELING", CanPickupUI.Instance.title.text);
        Assert.Equal("ONE MORE CAN TO FILL", CanPickupUI.Instance.description.text);
        // After 200 frames the pickup title has been cleared.
        Engine.Step(200);
        Assert.Equal("", CanPickupUI.Instance.title.text);
    }

    [Fact]
    public void ADroppedWeaponIsPickedUpWithUseAndAThrownOneHurtsOnce() {
        Level.Start(3);
        var player = Level.Player.transform;
        // Pickup followed by clearing heldBy leaves the weapon lying loose, and 60 frames pass
        // before it can be picked up.
        var weapon = WeaponProvider.Instance.GetWeapon(player.position + new Vector3(3, 2, 0));
        weapon.Pickup(player);
        weapon.heldBy = null;
        Engine.Step(60);
        Assert.True(weapon.canBePickedUp);
        // Walked past and left behind, it stays where it lies.
        player.position += new Vector3(3, 0, 0);
        Engine.Step(3);
        player.position -= new Vector3(6, 0, 0);
        Engine.Step(3);
        // The player is now at -3 and the weapon near +3, too far, so Use leaves it on the ground;
        // moving 5.5 units back brings it within reach.
        Level.Press("Use");
        Assert.Null(weapon.heldBy);
        player.position += new Vector3(5.5f, 0, 0);
        Engine.Step(3);
        Level.Press("Use");
        Assert.Same(Level.Actions.hand, weapon.heldBy);

        // The weapon is thrown toward +x from 3 units on the player's -x side, so it flies into
        // the player; health drops from 6 to 5, and 70 more frames must not take another point.
        weapon.Throw(Vector3.right);
        weapon.transform.position = player.position + new Vector3(-3, 1, 0);
        Level.Until(() => PlayerStatsManager.Health == 5, 30);
        Engine.Step(70);
        Assert.Equal(5, PlayerStatsManager.Health);
    }
}
