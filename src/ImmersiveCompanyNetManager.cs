/*
 * Relays item and door actions so they take effect on the server and on each client. Each feature
 * follows one shape: a public wrapper sends a server RPC that any client may call; the server
 * looks the target up by network id, checks it has the expected component, applies the change and
 * then broadcasts a client RPC that repeats the lookup and the change on each client.
 * FindObjectById turns ids into objects through the spawn manager. The radar booster path differs:
 * the server only validates and picks the destination, while clients play the teleporter effects
 * and move the item after three seconds.
 */
using System.Collections;
using Unity.Netcode;
using System.Reflection;
using UnityEngine;
using LethalLib.Modules;
using ImmersiveCompany.ImmersiveCompanyItems;

namespace ImmersiveCompany
{
    public class ImmersiveCompanyNetManager : NetworkBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance; items and patches reach the manager
        /// only through this field.
        /// </summary>
        public static ImmersiveCompanyNetManager instance;
        void Awake()
        {
            instance = this;
            Debug.Log("///////////////////////////////////////////////////////");
            Debug.Log("//      Immersive Company Network Initialized.       //");
            Debug.Log("///////////////////////////////////////////////////////");
        }
        #region Door Lock Sync

        [ServerRpc(RequireOwnership = false)]
        public void LockDoorServerRpc(ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            if (item == null)
            {
                return;
            }
            DoorLock doorLock = item.GetComponentInChildren<DoorLock>();
            if (doorLock == null)
            {
                return;
            }
            // The server locks its own copy before broadcasting; on a host the client RPC also
            // reaches this instance, so LockDoor runs there twice.
            doorLock.LockDoor();
            LockDoorClientRpc(networkId);
        }
        [ClientRpc]
        public void LockDoorClientRpc(ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            if(item != null )
            {
                DoorLock doorLock = item.GetComponentInChildren<DoorLock>();
                if (doorLock != null)
                {
                    doorLock.LockDoor();
                }
            }
        }
        /// <summary>
        /// Called by the key patch with the door's network id.
        /// </summary>
        public void LockDoorSyncWithServer(ulong networkId)
        {
            LockDoorServerRpc(networkId);
        }

        #endregion

        #region Scanner Gun

        public void Scanner_SetStateAndSync(bool powerState, ulong networkId)
        {
            // The caller passes the wanted state; nothing changes locally until the RPCs arrive.
            Scanner_SetStateServerRpc(powerState, networkId);
        }
        [ClientRpc]
        public void Scanner_SetStateClientRpc(bool powerState, ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            if (item != null)
            {
                ScannerGun scannerScript = item.GetComponent<ScannerGun>();
                if (scannerScript != null)
                {
                    scannerScript.SetState(powerState);
                }
            }
        }
        [ServerRpc(RequireOwnership = false)]
        public void Scanner_SetStateServerRpc(bool powerState, ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            if (item == null)
            {
                return;
            }
            ScannerGun scannerScript = item.GetComponent<ScannerGun>();
            if (scannerScript == null)
            {
                return;
            }
            // Applied on the server before the broadcast; on a host SetState then runs twice with
            // the same value, which is harmless because an already running loop is not restarted.
            scannerScript.SetState(powerState);
            Scanner_SetStateClientRpc(powerState, networkId);
        }

        /// <summary>
        /// Returns null for id 0, for ids not in the spawned-object table and for an entry whose
        /// object is gone, so each caller needs only one null check.
        /// </summary>
        private static GameObject FindObjectById(ulong networkId)
        {
            if (networkId == 0UL)
            {
                return null;
            }
            NetworkObject networkObject;
            if (!NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(networkId, out networkObject) || networkObject == null)
            {
                return null;
            }
            return networkObject.gameObject;
        }

        #endregion

        #region GlowStick

        public void Glowstick_ActivateAndSync(ulong networkId)
        {
            GlowStick_ActivateServerRpc(networkId);
        }
        [ServerRpc(RequireOwnership = false)]
        public void GlowStick_ActivateServerRpc(ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            GlowStick glowStick = item == null ? null : item.GetComponent<GlowStick>();
            if (glowStick == null)
            {
                return;
            }
            // This RPC broadcasts before activating on the server; because Activate ignores
            // repeats, the order does not change the end state.
            GlowStick_ActivateClientRpc(networkId);
            glowStick.Activate();
        }
        [ClientRpc]
        public void GlowStick_ActivateClientRpc(ulong networkId)
        {
            GameObject item = FindObjectById(networkId);
            GlowStick glowStick = item == null ? null : item.GetComponent<GlowStick>();
            if (glowStick != null)
            {
                glowStick.Activate();
            }
        }

        #endregion

        #region Radar Booster / Ship Teleporter

        public void TeleportRadarBoosterAndSync(ulong networkId, SVector3 position, ulong teleporterId)
        {
            // Called by the ship teleporter patch.
            TeleportRadarBoosterServerRpc(networkId, position, teleporterId);
        }

        [ServerRpc(RequireOwnership = false)]
        public void TeleportRadarBoosterServerRpc(ulong networkId, SVector3 position, ulong teleporterId)
        {
            GameObject item = FindObjectById(networkId);
            GameObject teleporterObject = FindObjectById(teleporterId);
            if (item == null || teleporterObject == null || item.GetComponent<RadarBoosterItem>() == null)
            {
                return;
            }
            ShipTeleporter teleporter = teleporterObject.GetComponent<ShipTeleporter>();
            // Inverse teleporters are refused here, so only the normal teleporter can pull the
            // booster.
            if (teleporter == null || teleporter.isInverseTeleporter)
            {
                return;
            }
            // Clients receive the server's reading of teleporterPosition, not the position
            // argument the caller sent.
            TeleportRadarBoosterClientRpc(networkId, SVector3.FromVector3(teleporter.teleporterPosition.position), teleporterId);
        }

        [ClientRpc]
        public void TeleportRadarBoosterClientRpc(ulong networkId, SVector3 position, ulong teleporterId)
        {
            GameObject item = FindObjectById(networkId);
            GameObject teleporterObject = FindObjectById(teleporterId);
            if (item == null || teleporterObject == null || item.GetComponent<RadarBoosterItem>() == null)
            {
                return;
            }
            ShipTeleporter teleporter = teleporterObject.GetComponent<ShipTeleporter>();
            if (teleporter == null)
            {
                return;
            }

            // Runs the teleporter's non-public PressButtonEffects through reflection, with no
            // arguments, on each client.
            typeof(ShipTeleporter).GetMethod("PressButtonEffects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(teleporter, null);
            teleporter.shipTeleporterAudio.PlayOneShot(teleporter.teleporterSpinSFX);

            // The move runs as a coroutine on this manager, not on the teleporter, so each client
            // runs its own three-second delay.
            StartCoroutine(TeleportRadarBoosterEnum(item, SVector3.ToVector3(position), teleporter));
        }

        public IEnumerator TeleportRadarBoosterEnum(GameObject item, Vector3 position, ShipTeleporter teleporter)
        {
            yield return new WaitForSeconds(3f);
            teleporter.shipTeleporterAudio.PlayOneShot(teleporter.teleporterBeamUpSFX);
            RadarBoosterItem radarBooster = item.GetComponent<RadarBoosterItem>();
            // Start, current and target floor positions are all set to the pad before
            // FallToGround, so the item drops from the teleporter position.
            radarBooster.startFallingPosition = position;
            radarBooster.transform.position = position;
            radarBooster.targetFloorPosition = position;
            radarBooster.FallToGround();
            yield return null;
        }
        #endregion
    }
}
