/*
 * Builds a door with a collider and a spawned NetworkObject, puts the shared player at a position
 * facing +z with a key in hand, and uses the key. Each test then checks the door's lock, the clip
 * played and whether the key's object is gone. Every door sits at its own x (4000, 5000, 6000,
 * 7000), so doors left in the shared scene by other tests are far from each player.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class DoorTests : ShipTest
{
    private static DoorLock Door(Vector3 position)
    {
        var door = new GameObject("Door") { layer = 9 };
        door.transform.position = position;
        door.AddComponent<SphereCollider>();
        door.AddComponent<NetworkObject>().Spawn();
        DoorLock doorLock = door.AddComponent<DoorLock>();
        doorLock.doorLockSFX = door.AddComponent<AudioSource>();
        doorLock.unlockSFX = new AudioClip();
        return doorLock;
    }

    // The player stands at the position, looking along z.
    private static KeyItem UseKey(Vector3 position)
    {
        Ship.player.transform.position = position;
        Ship.player.transform.rotation = Quaternion.identity;
        KeyItem key = new GameObject("Key").AddComponent<KeyItem>();
        key.playerHeldBy = Ship.player;
        Ship.player.currentlyHeldObjectServer = key;
        key.ItemActivate(true);
        return key;
    }

    [Fact]
    public void AKeyLocksTheDoorItsPlayerLooksAt()
    {
        DoorLock door = Door(new Vector3(4000, 0, 2));
        KeyItem key = UseKey(new Vector3(4000, 0, 0));
        Assert.True(door.isLocked);
        // Locking plays the door's unlockSFX clip too, so that clip is the last one played.
        Assert.Equal(door.unlockSFX, door.doorLockSFX.played.Last());
        // Unity's == is true for a destroyed object, so a key that locks a door is used up.
        Assert.True(key == null);
    }

    [Fact]
    public void ASecondKeyUnlocksItAndAFarOrPickedDoorIsLeftAlone()
    {
        DoorLock door = Door(new Vector3(5000, 0, 2));
        UseKey(new Vector3(5000, 0, 0));
        KeyItem second = UseKey(new Vector3(5000, 0, 0));
        // The second key finds the door locked, unlocks it and is used up as well.
        Assert.Equal((false, true), (door.isLocked, second == null));

        // A door 5 units ahead is out of the key's reach, where one 2 units ahead was not, so the
        // key is kept.
        DoorLock far = Door(new Vector3(6000, 0, 5));
        KeyItem kept = UseKey(new Vector3(6000, 0, 0));
        Assert.Equal((false, false), (far.isLocked, kept == null));

        DoorLock picked = Door(new Vector3(7000, 0, 2));
        // A door whose lock is being picked is neither locked nor costs the key.
        picked.isPickingLock = true;
        kept = UseKey(new Vector3(7000, 0, 0));
        Assert.Equal((false, false), (picked.isLocked, kept == null));
    }
}
