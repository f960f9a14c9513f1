/*
 * Mod entry point: on load it binds the config switches, attaches the two network managers to the
 * terminal object, loads the asset bundle beside the plugin file and registers the enemy, scrap
 * and shop items, then applies each Harmony patch group only when its switch is on. The loan patch
 * is installed before the bundle loads, so it always applies; a failed bundle load stops setup
 * before any item or optional patch. Each item setup loads an Item asset by path, fixes its audio
 * mixer groups, registers its prefab for networking, adds the behaviour script and wires the
 * script's child objects by index.
 */
using HarmonyLib;
using LethalLib.Modules;
using BepInEx;
using System.IO;
using System.Reflection;
using UnityEngine;
using GameNetcodeStuff;
using ImmersiveCompany.ImmersiveCompanyItems;
using Unity.Netcode;
using RuntimeNetcodeRPCValidator;
using BepInEx.Configuration;

namespace ImmersiveCompany
{
    [BepInPlugin("ImmersiveCompany", "ImmersiveCompany", "0.1.0")]
    [BepInDependency(LethalLib.Plugin.ModGUID)]
    [BepInDependency("NicholaScott.BepInEx.RuntimeNetcodeRPCValidator", "0.2.5")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Harmony instance under the mod id; every patch class is applied through it.
        /// </summary>
        private readonly Harmony harmony = new Harmony("ImmersiveCompany");

        /// <summary>
        /// Folder prefixes inside the bundle; an asset path is prefix plus name plus extension, so
        /// the gemstone resolves to the ItemData folder plus "IC_Gemstone.asset".
        /// </summary>
        public string path_Audio = "Assets/ImmersiveCompanyAssets/Audio/";
        public string path_ItemData = "Assets/ImmersiveCompanyAssets/ItemData/";
        public string path_ItemPrefab = "Assets/ImmersiveCompanyAssets/ItemPrefab/";
        public string path_Enemies = "Assets/ImmersiveCompanyAssets/Enemies/";

        /// <summary>
        /// Loaded once in Awake; every setup method reads from it, so none may run before loading
        /// succeeds.
        /// </summary>
        public static AssetBundle ICAssets;
        public static ImmersiveCompanyNetManager netManager;


        /// <summary>
        /// Switches are read once in Awake, so a change takes effect only on the next load.
        /// </summary>
        public ConfigEntry<bool> keysLockDoorsEnabled;

        public ConfigEntry<bool> permanentLadderEnabled;

        public ConfigEntry<bool> radarBoosterOverhaulEnabled;

        public ConfigEntry<bool> personalRadarEnabled;
        public ConfigEntry<int> personalRadarPrice;

        public ConfigEntry<bool> glowStickEnabled;
        public ConfigEntry<int> glowStickPrice;

        public ConfigEntry<bool> customScrapEnabled;

        private RuntimeNetcodeRPCValidator.NetcodeValidator netcodeValidator;

        void Awake()
        {
            #region ConfigEntry

            // Each Bind reads the entry under its section and key from the config file, creating
            // it with the default when absent.
            keysLockDoorsEnabled = Config.Bind<bool>(
                "Keys Lock Doors",
                "Enabled",
                true, // default value
                "Enabled");

            permanentLadderEnabled = Config.Bind<bool>(
                "Permanent Ladder",
                "Enabled",
                true, // default value
                "Enabled");

            radarBoosterOverhaulEnabled = Config.Bind<bool>(
                "Radar Booster Overhaul",
                "Enabled",
                true, // default value
                "Enabled");

            customScrapEnabled = Config.Bind<bool>(
                "Custom Scrap",
                "Enabled",
                true, // default value
                "Enabled");

            personalRadarEnabled = Config.Bind<bool>(
                "Personal Radar",
                "Enabled",
                true, // default value
                "Enabled");
            // Read once and passed to RegisterShopItem as the item's price.
            personalRadarPrice = Config.Bind<int>(
                "Personal Radar",
                "Price",
                400, // default value
                "Price");

            glowStickEnabled = Config.Bind<bool>(
                "Glow Stick",
                "Enabled",
                true, // default value
                "Enabled");
            glowStickPrice = Config.Bind<int>(
                "Glow Stick",
                "Price",
                10, // default value
                "Price");
            #endregion

            LogAscii();

            // Patching
            netcodeValidator = new NetcodeValidator("ImmersiveCompany");
            netcodeValidator.PatchAll();

            //Network Stuff
            netcodeValidator.BindToPreExistingObjectByBehaviour<ImmersiveCompanyNetManager, Terminal>();
            // Both managers are attached to the object holding the Terminal, which is why the
            // financials manager finds Terminal with GetComponent on its own object.
            netcodeValidator.BindToPreExistingObjectByBehaviour<ImmersiveFinancialsNetManager, Terminal>();
            // Installed regardless of config, because the financials manager always builds its
            // loan nodes.
            harmony.PatchAll(typeof(ImmersiveCompany.Patches.ICTerminalPatch));

            // The bundle file name is fixed and must sit in the same folder as the plugin
            // assembly.
            string sAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            ICAssets = AssetBundle.LoadFromFile(Path.Combine(sAssemblyLocation, "immersivecompanyassets"));
            if (ICAssets == null)
            {
                Logger.LogError("Immersive Company failed to load it's assets...");
                // Returning here also leaves the config-gated patches unapplied, including those
                // that need no assets.
                return;
            }

            // The enemy has no config switch and is registered on every level type with rarity 30.
            SetupMeatus(30);

            if (customScrapEnabled.Value)
            {
                // With rarities 40 and 4, a screwdriver gets ten times the spawn weight of a
                // gemstone.
                AddScrap("IC_Screwdriver", 40, LethalLib.Modules.Levels.LevelTypes.All);
                AddScrap("IC_Gemstone", 4, LethalLib.Modules.Levels.LevelTypes.All);
            }


            if (personalRadarEnabled.Value)
            {
                SetupScannerGun(personalRadarPrice.Value);
            }

            if (glowStickEnabled.Value)
            {
                SetupGlowStick(glowStickPrice.Value);
            }
            if (permanentLadderEnabled.Value)
            {
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.LadderPatch));
            }

            if (keysLockDoorsEnabled.Value)
            {
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.KeyItemPatch));
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.DoorLockPatch));
            }
            if (radarBoosterOverhaulEnabled.Value) // More like ship teleporter overhaul
            {
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.ManualCameraRendererPatch));
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.ShipTeleporterPatch));
                harmony.PatchAll(typeof(ImmersiveCompany.Patches.RadarBoosterPatch));
            }
        }
        #region Custom Scrap
        /// <summary>
        /// A name with no matching asset makes LoadAsset return null, so the prefab access that
        /// follows throws.
        /// </summary>
        public void AddScrap(string itemAssetName, int rarity, LethalLib.Modules.Levels.LevelTypes levelType)
        {
            Item item = ICAssets.LoadAsset<Item>(path_ItemData + itemAssetName + ".asset");
            Utilities.FixMixerGroups(item.spawnPrefab);
            NetworkPrefabs.RegisterNetworkPrefab(item.spawnPrefab);
            Items.RegisterScrap(item, rarity, levelType);
        }
        #endregion

        #region Meatus
        public void SetupMeatus(int rarity)
        {
            EnemyType meatus = ICAssets.LoadAsset<EnemyType>(path_Enemies + "Meatus.asset");
            // The behaviour is added to the prefab itself before registration, so every spawned
            // copy carries it.
            meatus.enemyPrefab.AddComponent<ImmersiveCompany.ICEnemies.MeatusEnemy>();
            NetworkPrefabs.RegisterNetworkPrefab(meatus.enemyPrefab);
            Enemies.RegisterEnemy(meatus, rarity, LethalLib.Modules.Levels.LevelTypes.All, null, null);
        }
        #endregion

        #region Personal Radar
        public void SetupScannerGun(int price)
        {
            // Prefab, Audio, Name
            string scannerGunAssetName = "IC_ScannerGun";
            string itemName = "Personal Radar";
            string terminalText = "Scans for scrap in your vicinity. \n";
            int itemId = 6767;
            float screenEdgeDistance = 0.125f;
            float batteryAmount = 250;

            // Logic
            Item scannerGun = ICAssets.LoadAsset<Item>(path_ItemData + scannerGunAssetName + ".asset");
            scannerGun.itemId = itemId;

            scannerGun.batteryUsage = batteryAmount;
            scannerGun.restingRotation = new Vector3(0, 0, 90);
            scannerGun.itemName = itemName;

            scannerGun.itemSpawnsOnGround = true;

            // Scan node
            var lootNodePrefab = ICAssets.LoadAsset<GameObject>(path_ItemPrefab + "ItemScannerItemNode.prefab");

            // Assign
            Utilities.FixMixerGroups(scannerGun.spawnPrefab);
            NetworkPrefabs.RegisterNetworkPrefab(scannerGun.spawnPrefab);

            // Adding the script after registration still reaches later spawns, since each spawn is
            // instantiated from this prefab.
            ScannerGun scannerScript = scannerGun.spawnPrefab.AddComponent<ScannerGun>();
            scannerScript.lootNodePrefab = lootNodePrefab;
            // The prefab's child order is required: child 0 is the screen base, and its children
            // 0, 1 and 2 are the marker parent, the screen light and the blackout cover.
            scannerScript.scannerScreenBase = scannerScript.gameObject.transform.GetChild(0).gameObject;
            scannerScript.scannerScreen = scannerScript.gameObject.transform.GetChild(0).GetChild(0);
            scannerScript.screenLight = scannerScript.gameObject.transform.GetChild(0).GetChild(1).gameObject;
            scannerScript.blackOutScreen = scannerScript.gameObject.transform.GetChild(0).GetChild(2).gameObject;

            scannerScript.itemProperties = scannerGun;
            scannerScript.grabbable = true;
            scannerScript.grabbableToEnemies = true;
            scannerScript.screenEdgeDistance = screenEdgeDistance;


            // Info node passed to RegisterShopItem carrying the item's description text.
            TerminalNode terminalNode = ScriptableObject.CreateInstance<TerminalNode>();
            terminalNode.displayText = terminalText;

            Items.RegisterShopItem(scannerGun, null, null, terminalNode, price);
        }
        #endregion

        #region GlowStick
        public void SetupGlowStick(int price)
        {
            // Prefab, Name, Desc
            string glowstickAssetName = "IC_GlowStick";
            string itemName = "Glow stick";
            string terminalText = "Lights the way. \n";

            // Logic
            Item glowstick = ICAssets.LoadAsset<Item>(path_ItemData + glowstickAssetName + ".asset");
            glowstick.itemName = itemName;

            glowstick.itemSpawnsOnGround = true;

            // Assign
            Utilities.FixMixerGroups(glowstick.spawnPrefab);
            NetworkPrefabs.RegisterNetworkPrefab(glowstick.spawnPrefab);

            var glowScript = glowstick.spawnPrefab.AddComponent<GlowStick>();
            // GlowStick plays this clip through the AudioSource on the same prefab.
            glowScript.snapSFX = ICAssets.LoadAsset<AudioClip>(path_Audio + "glowstickSnap.ogg");
            // Child 0 of the prefab must be the light object that GlowStick shows and hides.
            glowScript.light = glowScript.gameObject.transform.GetChild(0).gameObject;
            glowScript.itemProperties = glowstick;
            glowScript.grabbable = true;
            glowScript.grabbableToEnemies = true;

            TerminalNode terminalNode = ScriptableObject.CreateInstance<TerminalNode>();
            terminalNode.displayText = terminalText;

            Items.RegisterShopItem(glowstick, null, null, terminalNode, price);
        }
        #endregion

        /// <summary>
        /// Writes the mod banner to the plugin log once at load.
        /// </summary>
        public void LogAscii()
        {
            Logger.LogInfo(@"
  _____  __  __  __  __  ______  _____    _____  _____ __      __ ______ 
 |_   _||  \/  ||  \/  ||  ____||  __ \  / ____||_   _|\ \    / /|  ____|
   | |  | \  / || \  / || |__   | |__) || (___    | |   \ \  / / | |__   
   | |  | |\/| || |\/| ||  __|  |  _  /  \___ \   | |    \ \/ /  |  __|  
  _| |_ | |  | || |  | || |____ | | \ \  ____) | _| |_    \  /   | |____ 
 |_____||_|  |_||_|  |_||______||_|  \_\|_____/ |_____|    \/    |______|
          _____  ____   __  __  _____          _   _ __     __           
         / ____|/ __ \ |  \/  ||  __ \  /\    | \ | |\ \   / /           
        | |    | |  | || \  / || |__) |/  \   |  \| | \ \_/ /            
        | |    | |  | || |\/| ||  ___// /\ \  | . ` |  \   /             
        | |____| |__| || |  | || |   / ____ \ | |\  |   | |              
         \_____|\____/ |_|  |_||_|  /_/    \_\|_| \_|   |_|              
");
        }

    }
}
