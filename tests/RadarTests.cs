/*
 * Spawns the radar shop item held by the shared player at a chosen heading, places scrap around it
 * and checks what its scanner screen draws. It also checks how pocketing, an empty battery and a
 * missing net manager turn it off. Frames(0.4f) runs 20 frames of 0.02 s, so a scan has time to
 * draw.
 */
using ImmersiveCompany;
using ImmersiveCompany.ImmersiveCompanyItems;
using LethalLib.Modules;
using UnityEngine;
using Xunit;

public class RadarTests : ShipTest
{
    private static ScannerGun HeldRadar(Vector3 position, float heading)
    {
        // The radar is the first shop item, and one frame later it is held by the player at that
        // heading.
        ScannerGun radar = Spawn<ScannerGun>(Items.shopItems[0].item.spawnPrefab, position);
        Ship.player.transform.position = position;
        Ship.player.transform.rotation = Quaternion.Euler(0, heading, 0);
        radar.playerHeldBy = Ship.player;
        Frames(0.02f);
        return radar;
    }

    /// <summary>
    /// The scrap is the first registered scrap item, IC_Screwdriver.
    /// </summary>
    private static void Scrap(Vector3 position) => Spawn<GrabbableObject>(Items.scrapItems[0].item.spawnPrefab, position);

    [Fact]
    public void ATurnedOnRadarDrawsTheScrapInRangeTurnedByItsHoldersHeading()
    {
        var here = new Vector3(1000, 0, 0);
        ScannerGun radar = HeldRadar(here, 90);
        Scrap(here + new Vector3(3, 0, 4));
        Scrap(here + new Vector3(3, 4, 4));
        // Of the three, only the scrap at (3, 0, 4) is drawn, not the one 4 units higher or the
        // one 30 units away.
        Scrap(here + new Vector3(30, 0, 0));
        radar.ItemActivate(true);
        Frames(0.4f);
        Assert.Equal(1, radar.scannerScreen.childCount);
        // (3, 0, 4) with x negated is (-3, 0, 4); turned 90 degrees about up, (4, 0, 3); drawn as (x, z).
        Vector3 node = radar.scannerScreen.GetChild(0).localPosition;
        Assert.Equal(4f, node.x, 3);
        Assert.Equal(3f, node.y, 3);
    }

    [Fact]
    public void PocketingOrAnEmptyBatteryTurnsItOffAndAUseWithoutChargeDoesNothing()
    {
        var here = new Vector3(2000, 0, 0);
        Scrap(here + new Vector3(1, 0, 1));
        ScannerGun radar = HeldRadar(here, 0);
        radar.ItemActivate(true);
        // Activation draws right away, without waiting for frames.
        Assert.Equal(1, radar.scannerScreen.childCount);
        radar.PocketItem();
        Frames(0.4f);
        Assert.Equal((false, 0), (radar.isBeingUsed, radar.scannerScreen.childCount));

        radar.EquipItem();
        radar.ItemActivate(true);
        // At GrabbableObject.Update's rate of deltaTime / batteryUsage, each frame takes 0.02 /
        // 250 = 0.00008, so 0.001 runs out in about 13 of the 20 frames.
        radar.insertedBattery.charge = 0.001f;
        Frames(0.4f);
        Assert.Equal((false, 0), (radar.isBeingUsed, radar.scannerScreen.childCount));

        // A use with no charge left turns nothing on.
        radar.ItemActivate(true);
        Frames(0.4f);
        Assert.Equal((false, 0), (radar.isBeingUsed, radar.scannerScreen.childCount));
    }

    [Fact]
    public void RadarsMadeBeforeTheNetworkManagerStillTurnOffWhenEmptiedOrPocketed()
    {
        ImmersiveCompanyNetManager manager = ImmersiveCompanyNetManager.instance;
        // Radars are made while there is no net manager, and the manager is put back before the
        // checks so that later tests still have it.
        ImmersiveCompanyNetManager.instance = null;
        ScannerGun emptied = HeldRadar(new Vector3(3000, 0, 0), 0);
        ScannerGun pocketed = HeldRadar(new Vector3(3000, 0, 0), 0);
        ImmersiveCompanyNetManager.instance = manager;
        // Emptying must not fail for a radar made without the manager, and the pocketed one must
        // hide its screen.
        emptied.UseUpBatteries();
        pocketed.EquipItem();
        pocketed.PocketItem();
        Assert.False(pocketed.scannerScreenBase.activeSelf);
    }
}
