/*
 * Spawns the first registered enemy with a fresh list of player ragdolls and runs frames to check
 * where it walks.
 */
using System.Collections.Generic;
using LethalLib.Modules;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MeatusTests : ShipTest
{
    private static GameObject Meatus(Vector3 position, params Vector3[] ragdolls)
    {
        // A new list, so ragdolls from earlier tests are not chased.
        StartOfRound.Instance.playerRagdolls = new List<GameObject>();
        foreach (Vector3 ragdoll in ragdolls)
        {
            StartOfRound.Instance.playerRagdolls.Add(new GameObject("Ragdoll") { transform = { position = ragdoll } });
        }
        return Spawn<NetworkObject>(Enemies.spawnableEnemies[0].enemy.enemyPrefab, position).gameObject;
    }

    [Fact]
    public void MeatusWalksToTheNearestDeadBodyInsideTheFacility()
    {
        // The body at 9010 is 10 away and the one at 9040 is 40 away, so Meatus heads for 9010.
        GameObject meatus = Meatus(new Vector3(9000, -30, 0), new Vector3(9040, -30, 0), new Vector3(9010, -30, 0));
        Frames(1);
        // After one frame its animator's MovementSpeed is 3.5, compared to 3 decimal places.
        Assert.Equal(3.5f, meatus.GetComponent<Animator>().GetFloat("MovementSpeed"), 3);
        // Three seconds are 150 frames of 0.02 s, enough to end within 0.01 of the body.
        Frames(3);
        Assert.True(Vector3.Distance(meatus.transform.position, new Vector3(9010, -30, 0)) < 0.01f);
    }

    [Fact]
    public void ABodyOutsideTheFacilityIsIgnoredAndMeatusWandersWithin25Metres()
    {
        var start = new Vector3(9500, -30, 0);
        GameObject meatus = Meatus(start, new Vector3(9505, 0, 0));
        // After one frame the destination is not the body at y 0 and lies within 25 units of the
        // start.
        Frames(0.02f);
        Vector3 destination = meatus.GetComponent<NavMeshAgent>().destination;
        Assert.NotEqual(new Vector3(9505, 0, 0), destination);
        Assert.True(Vector3.Distance(start, destination) <= 25);
    }
}
