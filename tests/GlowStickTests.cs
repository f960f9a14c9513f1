/*
 * Spawns glow sticks from the second registered shop item's prefab and checks what using,
 * pocketing and equipping do to the light, the emission colour and the sound.
 */
using ImmersiveCompany.ImmersiveCompanyItems;
using LethalLib.Modules;
using UnityEngine;
using Xunit;

public class GlowStickTests : ShipTest
{
    /// <summary>
    /// Index 1 is the Glow stick, since LoadingTests shows shopItems in the order Personal Radar,
    /// then Glow stick.
    /// </summary>
    private static GlowStick NewGlowStick() => Spawn<GlowStick>(Items.shopItems[1].item.spawnPrefab, new Vector3(3000, 0, 0));

    [Fact]
    public void TheFirstUseSnapsItOnOnce()
    {
        GlowStick glowStick = NewGlowStick();
        glowStick.ItemActivate(true);
        glowStick.ItemActivate(true);
        // Two uses give a single snap: the light is on, the emission is green times 5, and snapSFX
        // is played once.
        Assert.True(glowStick.light.activeSelf);
        Assert.Equal(Color.green * 5, glowStick.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));
        Assert.Equal(new[] { glowStick.snapSFX }, glowStick.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void PocketingHidesTheLightAndEquippingShowsItOnlyOnceSnapped()
    {
        GlowStick glowStick = NewGlowStick(), unused = NewGlowStick();
        glowStick.ItemActivate(true);
        glowStick.PocketItem();
        Assert.False(glowStick.light.activeSelf);
        glowStick.EquipItem();
        Assert.True(glowStick.light.activeSelf);
        unused.EquipItem();
        // A stick that was never snapped stays dark when equipped.
        Assert.False(unused.light.activeSelf);
    }
}
