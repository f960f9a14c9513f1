// Stand-in for Lethal Company's own classes: only the members ImmersiveCompany touches, each doing the game's part plainly.
// Methods that the mod patches are kept from inlining, so that the patches fire.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Gives the game's types just the fields and plain behaviour the tests drive. StartOfRound,
/// TimeOfDay and GameNetworkManager set a static Instance in Awake. GrabbableObject.Update drains
/// insertedBattery.charge by deltaTime / batteryUsage while isBeingUsed, and calls UseUpBatteries
/// once the charge is at or below zero. ShipTeleporter waits 3 seconds, then moves
/// StartOfRound.Instance.mapScreen.targetedPlayer, if there is one, to teleporterPosition.
/// Terminal.OnSubmit matches the first typed word against the current node's options, then against
/// the keywords, and sends a node whose buyItemIndex is not -1 through LoadNewNodeIfAffordable.
/// </summary>
public class Item : ScriptableObject
{
    public string itemName;
    public int itemId;
    public float batteryUsage;
    public bool itemSpawnsOnGround;
    public Vector3 restingRotation;
    public GameObject spawnPrefab;
}

public class EnemyType : ScriptableObject
{
    public GameObject enemyPrefab;
}

public class Battery
{
    public bool empty;
    public float charge;
    public Battery(bool isEmpty, float newCharge)
    {
        empty = isEmpty;
        charge = newCharge;
    }
}

public class GrabbableObject : NetworkBehaviour
{
    public Item itemProperties;
    public bool grabbable, grabbableToEnemies, isBeingUsed;
    public Battery insertedBattery;
    public PlayerControllerB playerHeldBy;
    public Vector3 startFallingPosition, targetFloorPosition;
    public float fallTime = 1f;

    public virtual void Start() => insertedBattery = new Battery(false, 1f);

    public virtual void Update()
    {
        if (!isBeingUsed)
        {
            return;
        }
        if (insertedBattery.charge > 0f)
        {
            insertedBattery.charge -= Time.deltaTime / itemProperties.batteryUsage;
        }
        else if (!insertedBattery.empty)
        {
            insertedBattery.empty = true;
            UseUpBatteries();
        }
    }

    public virtual void ItemActivate(bool used, bool buttonDown = true) { }
    public virtual void EquipItem() { }
    public virtual void PocketItem() { }
    public virtual void UseUpBatteries() => isBeingUsed = false;

    // Falls from startFallingPosition to targetFloorPosition as fallTime runs up to 1.
    public void FallToGround(bool randomizePosition = false) => fallTime = 0f;
}

public class KeyItem : GrabbableObject
{
    // The game's key opens a locked door here; with the mod, its prefix takes this place.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ItemActivate(bool used, bool buttonDown = true) { }
}

public class RadarBoosterItem : GrabbableObject
{
    // The game turns the booster on here.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ItemActivate(bool used, bool buttonDown = true) { }
}

public class ExtensionLadderItem : GrabbableObject
{
    public bool ladderActivated;
    private float ladderTimer;

    public override void ItemActivate(bool used, bool buttonDown = true) => ladderActivated = true;

    // The game retracts an extended ladder after 20 seconds.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
        base.Update();
        if (ladderActivated && (ladderTimer += Time.deltaTime) >= 20f)
        {
            ladderActivated = false;
            ladderTimer = 0f;
        }
    }
}

public class DoorLock : NetworkBehaviour
{
    public bool isLocked, isPickingLock;
    public AudioSource doorLockSFX;
    public AudioClip unlockSFX;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LockDoor(float timeToLockAfter = 30f) => isLocked = true;

    public void UnlockDoorSyncWithServer()
    {
        if (isLocked)
        {
            isLocked = false;
            doorLockSFX.PlayOneShot(unlockSFX);
        }
    }
}

public class TransformAndName
{
    public Transform transform;
    public string name;
    public bool isNonPlayer;

    public TransformAndName(Transform newTransform, string newName, bool nonPlayer = false)
    {
        transform = newTransform;
        name = newName;
        isNonPlayer = nonPlayer;
    }
}

public class ManualCameraRenderer : NetworkBehaviour
{
    public Camera mapCamera;
    public List<TransformAndName> radarTargets = new List<TransformAndName>();
    public int targetTransformIndex;
    public PlayerControllerB targetedPlayer;

    private void Update() => MapCameraFocusOnPosition();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void MapCameraFocusOnPosition() => mapCamera.transform.position = radarTargets[targetTransformIndex].transform.position + Vector3.up * 3.6f;
}

public class ShipTeleporter : NetworkBehaviour
{
    public bool isInverseTeleporter;
    public Transform teleporterPosition;
    public AudioSource shipTeleporterAudio, buttonAudio;
    public AudioClip teleporterSpinSFX, teleporterBeamUpSFX, buttonPressSFX;

    private void PressButtonEffects() => buttonAudio.PlayOneShot(buttonPressSFX);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PressTeleportButtonOnLocalClient()
    {
        PressButtonEffects();
        StartCoroutine(BeamUpPlayer());
    }

    // Beams the player that the map shows to the teleporter.
    private IEnumerator BeamUpPlayer()
    {
        shipTeleporterAudio.PlayOneShot(teleporterSpinSFX);
        yield return new WaitForSeconds(3f);
        PlayerControllerB player = StartOfRound.Instance.mapScreen.targetedPlayer;
        if (player != null)
        {
            shipTeleporterAudio.PlayOneShot(teleporterBeamUpSFX);
            player.transform.position = teleporterPosition.position;
        }
    }
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance { get; private set; }
    public ManualCameraRenderer mapScreen;
    public Canvas radarCanvas;
    public bool inShipPhase = true;
    public List<GameObject> playerRagdolls = new List<GameObject>();
    private void Awake() => Instance = this;
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance { get; private set; }
    public int profitQuota = 130;
    private void Awake() => Instance = this;
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance { get; private set; }
    public PlayerControllerB localPlayerController;
    private void Awake() => Instance = this;
}

public class EnemyAI : NetworkBehaviour
{
    public Animator creatureAnimator;
    public NavMeshAgent agent;

    // The game's prefab names its animator; here it is the one on the prefab.
    public virtual void Start()
    {
        agent = GetComponentInChildren<NavMeshAgent>();
        creatureAnimator = GetComponentInChildren<Animator>();
    }

    public virtual void Update() { }

    public bool SetDestinationToPosition(Vector3 position, bool checkForPath = false) => agent.SetDestination(position);
}

public class TerminalNode : ScriptableObject
{
    public string displayText;
    public int buyItemIndex = -1;
    public bool acceptAnything, clearPreviousText, isConfirmationNode;
    public CompatibleNoun[] terminalOptions;
}

public class TerminalKeyword : ScriptableObject
{
    public string word;
    public bool isVerb;
    public CompatibleNoun[] compatibleNouns;
    public TerminalNode specialKeywordResult;
    public TerminalKeyword defaultVerb;
}

public class CompatibleNoun
{
    public TerminalKeyword noun;
    public TerminalNode result;
}

public class TerminalNodesList : ScriptableObject
{
    public List<TerminalNode> terminalNodes = new List<TerminalNode>();
    public TerminalKeyword[] allKeywords = new TerminalKeyword[0];
}

public class Terminal : NetworkBehaviour
{
    public TerminalNodesList terminalNodes = ScriptableObject.CreateInstance<TerminalNodesList>();
    public TerminalNode currentNode;
    public int groupCredits;
    public TextMeshProUGUI inputFieldText = new TextMeshProUGUI();

    // The typed line's first word: an answer of the current node, else a keyword.
    public void OnSubmit()
    {
        string word = inputFieldText.text.Trim().Split(' ')[0];
        TerminalNode node = currentNode?.terminalOptions?.FirstOrDefault(option => option.noun.word == word)?.result
            ?? terminalNodes.allKeywords.FirstOrDefault(keyword => keyword.word == word)?.specialKeywordResult;
        if (node == null)
        {
            return;
        }
        if (node.buyItemIndex != -1) LoadNewNodeIfAffordable(node);
        else LoadNewNode(node);
    }

    public void LoadNewNode(TerminalNode node)
    {
        currentNode = node;
        inputFieldText.text = node.displayText;
    }

    // The game buys the node's item here.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadNewNodeIfAffordable(TerminalNode node) => LoadNewNode(node);
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public Camera gameplayCamera;
        public GrabbableObject currentlyHeldObjectServer;

        public void DespawnHeldObject()
        {
            if (currentlyHeldObjectServer != null)
            {
                Destroy(currentlyHeldObjectServer.gameObject);
                currentlyHeldObjectServer = null;
            }
        }
    }
}
