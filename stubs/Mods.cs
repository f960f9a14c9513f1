// Stand-ins for the mods ImmersiveCompany depends on: LethalLib (registering items, enemies, network prefabs and
// terminal keywords: kept in lists that the host reads), RuntimeNetcodeRPCValidator, and HarmonyX's PatchAll(Type).
using System;
using System.Collections.Generic;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace LethalLib
{
    public class Plugin
    {
        public const string ModGUID = "evaisa.lethallib";
    }
}

namespace LethalLib.Modules
{
    public class Levels
    {
        [Flags]
        public enum LevelTypes { None = 1, All = ~0 }
    }

    public class Items
    {
        public class ScrapItem
        {
            public Item item;
            public int rarity;
            public Levels.LevelTypes spawnLevels;
        }

        public class ShopItem
        {
            public Item item;
            public TerminalNode buyNode1, buyNode2, itemInfo;
            public int price;
        }

        public static readonly List<ScrapItem> scrapItems = new List<ScrapItem>();
        public static readonly List<ShopItem> shopItems = new List<ShopItem>();

        public static void RegisterScrap(Item spawnableItem, int rarity, Levels.LevelTypes levelFlags) =>
            scrapItems.Add(new ScrapItem { item = spawnableItem, rarity = rarity, spawnLevels = levelFlags });

        public static void RegisterShopItem(Item shopItem, TerminalNode buyNode1, TerminalNode buyNode2, TerminalNode itemInfo, int price) =>
            shopItems.Add(new ShopItem { item = shopItem, buyNode1 = buyNode1, buyNode2 = buyNode2, itemInfo = itemInfo, price = price });
    }

    public class Enemies
    {
        public class SpawnableEnemy
        {
            public EnemyType enemy;
            public int rarity;
            public Levels.LevelTypes spawnLevels;
        }

        public static readonly List<SpawnableEnemy> spawnableEnemies = new List<SpawnableEnemy>();

        public static void RegisterEnemy(EnemyType enemy, int rarity, Levels.LevelTypes levelFlags, TerminalNode infoNode, TerminalKeyword infoKeyword) =>
            spawnableEnemies.Add(new SpawnableEnemy { enemy = enemy, rarity = rarity, spawnLevels = levelFlags });
    }

    public class NetworkPrefabs
    {
        public static readonly List<GameObject> networkPrefabs = new List<GameObject>();
        public static void RegisterNetworkPrefab(GameObject prefab) => networkPrefabs.Add(prefab);
    }

    public class Utilities
    {
        // Points the prefab's audio at the game's mixer; there is no mixer here.
        public static void FixMixerGroups(GameObject prefab) { }
    }

    public class TerminalUtils
    {
        public static TerminalKeyword CreateTerminalKeyword(string word, bool isVerb = false, CompatibleNoun[] compatibleNouns = null, TerminalNode specialKeywordResult = null, TerminalKeyword defaultVerb = null)
        {
            TerminalKeyword keyword = ScriptableObject.CreateInstance<TerminalKeyword>();
            keyword.word = word;
            keyword.isVerb = isVerb;
            keyword.compatibleNouns = compatibleNouns;
            keyword.specialKeywordResult = specialKeywordResult;
            keyword.defaultVerb = defaultVerb;
            return keyword;
        }
    }
}

namespace RuntimeNetcodeRPCValidator
{
    public class NetcodeValidator
    {
        public NetcodeValidator(string pluginGUID) { }

        // The real one patches each RPC to cross the network; in one process an RPC runs where it is called.
        public void PatchAll() => Debug.Log("NetcodeValidator: one process, no RPCs to patch.");

        // Adds a TCustom beside every TNative that is added to a GameObject.
        public void BindToPreExistingObjectByBehaviour<TCustom, TNative>() where TCustom : NetworkBehaviour where TNative : Component =>
            GameObject.added += component =>
            {
                if (component is TNative) component.gameObject.AddComponent<TCustom>();
            };
    }
}

namespace NicholaScott.BepInEx.RuntimeNetcodeRPCValidator
{
    // The validator's plug-in namespace, which MeatusEnemy imports; nothing in it is called.
    public static class Namespace { }
}

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        // HarmonyX's overload: patches one annotated class.
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}

namespace TMPro
{
    // TextMeshPro's text field.
    public class TextMeshProUGUI
    {
        public string text = "";
    }
}
