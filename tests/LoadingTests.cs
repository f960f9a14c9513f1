/*
 * Checks what loading the Plugin registers in LethalLib's static lists. It loads further Plugin
 * instances in new config folders and checks that they add nothing when every feature is disabled
 * or when the asset bundle is missing. Because the lists are shared, counts are taken before a
 * second load and compared after it.
 */
using System;
using System.IO;
using System.Linq;
using ImmersiveCompany;
using LethalLib.Modules;
using UnityEngine;
using Xunit;

public class LoadingTests : ShipTest
{
    [Fact]
    public void LoadingRegistersTheScrapAndShopItemsAndBindsTheNetManager()
    {
        // The scrap items are registered in this order, with these rarities.
        Assert.Equal(new[] { ("IC_Screwdriver", 40), ("IC_Gemstone", 4) }, Items.scrapItems.Select(scrap => (scrap.item.name, scrap.rarity)));
        Assert.All(Items.scrapItems, scrap => Assert.Equal(Levels.LevelTypes.All, scrap.spawnLevels));
        Assert.All(Items.scrapItems, scrap => Assert.Contains(scrap.item.spawnPrefab, NetworkPrefabs.networkPrefabs));
        // The Glow stick's 55 is the price set in the config that ShipTest writes before the first
        // load, while the radar's 400 has no config entry behind it.
        Assert.Equal(new[] { ("Personal Radar", 400), ("Glow stick", 55) }, Items.shopItems.Select(shopItem => (shopItem.item.itemName, shopItem.price)));
        Item radar = Items.shopItems[0].item;
        Assert.Equal((250f, 6767, "Scans for scrap in your vicinity. \n"), (radar.batteryUsage, radar.itemId, Items.shopItems[0].itemInfo.displayText));
        // The net manager is expected on the terminal's GameObject.
        Assert.NotNull(Ship.terminal.GetComponent<ImmersiveCompanyNetManager>());
    }

    [Fact]
    public void AFeatureWhoseEnabledIsFalseIsLeftOut()
    {
        // The lists already hold the first load's entries, so a second load with every section
        // disabled must leave both counts as they are.
        int scrap = Items.scrapItems.Count, shopItems = Items.shopItems.Count;
        // Builds "[Custom Scrap]\nEnabled = false\n" and the like for each of the six sections.
        string config = string.Concat(new[] { "Custom Scrap", "Personal Radar", "Glow Stick", "Permanent Ladder", "Keys Lock Doors", "Radar Booster Overhaul" }
            .Select(section => $"[{section}]\nEnabled = false\n"));
        LoadAnotherPlugin(config);
        Assert.Equal((scrap, shopItems), (Items.scrapItems.Count, Items.shopItems.Count));
    }

    [Fact]
    public void AMissingBundleIsLoggedAndRegistersNothing()
    {
        string bundle = Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "immersivecompanyassets");
        int Registered() => Items.scrapItems.Count + Items.shopItems.Count + Enemies.spawnableEnemies.Count + NetworkPrefabs.networkPrefabs.Count;
        int registered = Registered();
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // The bundle is moved aside so that loading cannot find it, and the finally block puts it
        // and the console back even if loading throws, so later tests still find the bundle.
        File.Move(bundle, bundle + ".away");
        try
        {
            Console.SetOut(log);
            LoadAnotherPlugin("");
        }
        finally
        {
            Console.SetOut(console);
            File.Move(bundle + ".away", bundle);
        }
        // The logged text is matched exactly, spelling included.
        Assert.Contains("Immersive Company failed to load it's assets...", log.ToString());
        // Registered sums all four lists, so an unchanged total means nothing was registered.
        Assert.Equal(registered, Registered());
    }

    /// <summary>
    /// Adding a Plugin to a new GameObject loads it again from the fresh temp folder that UseConfig
    /// moved into, and the earlier working folder is restored afterwards.
    /// </summary>
    private static void LoadAnotherPlugin(string config)
    {
        string folder = Directory.GetCurrentDirectory();
        UseConfig(config);
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        Directory.SetCurrentDirectory(folder);
    }
}
