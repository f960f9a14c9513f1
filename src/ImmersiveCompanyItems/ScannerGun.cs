/*
 * Implements a held radar that, while powered, scans nearby scan-node colliders every 0.35 seconds
 * and redraws them as markers on its screen. Power changes are not applied locally: ItemActivate,
 * pocketing and battery drain all send a request through the network manager, whose RPCs call
 * SetState on the server and clients. SetState starts the ScannerEnum loop when switched on; each
 * pass runs Scan to fill targets with offsets and then Render to rebuild nodes from them, and the
 * loop ends once state is false. Switching off clears all markers.
 */
using ImmersiveCompany.ImmersiveCompanyItems;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

namespace ImmersiveCompany.ImmersiveCompanyItems
{
    public class ScannerGun : GrabbableObject
    {
        /// <summary>
        /// Offsets from the scanner to each kept scan node, with x negated; Scan refills it and
        /// Render reads it.
        /// </summary>
        private List<Vector3> targets = new List<Vector3>();
        /// <summary>
        /// Marker instances currently on screen; ClearScannerScreen destroys and empties them
        /// before each redraw and on power-off.
        /// </summary>
        private List<GameObject> nodes = new List<GameObject>();
        private ImmersiveCompanyNetManager netMan => ImmersiveCompanyNetManager.instance;
        private float scanRange = 25f;
        private LayerMask scanMask = LayerMask.GetMask("ScanNode");
        /// <summary>
        /// True while the loop coroutine is alive, so switching on again does not start a second
        /// loop.
        /// </summary>
        private bool isScanning = false;
        private bool state = false;

        public GameObject lootNodePrefab;
        public Transform scannerScreen;
        public GameObject scannerScreenBase;
        public GameObject screenLight;
        public GameObject blackOutScreen;

        public float screenEdgeDistance;

        public override void Start()
        {
            base.Start();
            insertedBattery.charge = 1f;
        }

        public override void ItemActivate(bool used, bool buttonDown = true)
        {
            // With no charge left, presses do nothing; otherwise the request flips the current
            // state on every peer.
            if (insertedBattery.charge > 0)
            {
                netMan.Scanner_SetStateAndSync(!state, NetworkObjectId);
            }
        }
        public override void EquipItem()
        {
            base.EquipItem();
            scannerScreenBase.SetActive(true);
        }
        public override void PocketItem()
        {
            base.PocketItem();
            // Pocketing sends an off request even when the scanner is already off.
            netMan.Scanner_SetStateAndSync(false, NetworkObjectId);
            scannerScreenBase.SetActive(false);
        }
        public override void UseUpBatteries()
        {
            base.UseUpBatteries();
            netMan.Scanner_SetStateAndSync(false, NetworkObjectId);
        }
        public void SetState(bool powerState)
        {
            state = powerState;
            if (state)
            {
                isBeingUsed = true;
                screenLight.SetActive(true);
                blackOutScreen.SetActive(false);
                // A loop from an earlier power-on may still be in its 0.35 s wait; it sees state
                // true again and carries on, so no second loop is started.
                if (!isScanning)
                {
                    StartCoroutine(ScannerEnum());
                }
            }
            else
            {
                ClearScannerScreen();
                screenLight.SetActive(false);
                blackOutScreen.SetActive(true);
                isBeingUsed = false;
            }
        }
        /// <summary>
        /// Keeps only colliders whose parent carries a GrabbableObject and whose height differs
        /// from the scanner's by less than 3 units: 2.5 above is kept, 3.0 is dropped.
        /// </summary>
        public void Scan()
        {
            Collider[] targetColliders = Physics.OverlapSphere(transform.position, scanRange, scanMask);
            targets.Clear();
            foreach (Collider targetCollider in targetColliders)
            {
                if (targetCollider.transform.parent.gameObject.GetComponent<GrabbableObject>() != null)
                {
                    if(Mathf.Abs(targetCollider.transform.position.y - this.transform.position.y) < 3f)
                    {
                        Vector3 result = targetCollider.transform.position - transform.position;
                        // A node 4 units along +x is stored with x = -4; Render rotates this
                        // mirrored offset.
                        result.x *= -1f;
                        targets.Add(result);
                    }
                }
            }
        }
        public void Render()
        {
            ClearScannerScreen();
            foreach (Vector3 target in targets)
            {
                GameObject loot = UnityEngine.Object.Instantiate(lootNodePrefab, scannerScreen);
                loot.transform.localRotation = Quaternion.identity;
                Vector3 offset = target;
                // The heading is the holder's yaw while held, otherwise the item's own yaw.
                float angle = base.transform.rotation.eulerAngles.y;
                if(playerHeldBy != null)
                {
                    angle = playerHeldBy.transform.rotation.eulerAngles.y;
                }
                else
                {
                    angle = base.transform.rotation.eulerAngles.y;
                }
                // Rotates the offset about the vertical axis by that yaw: (0,0,10) at 90 degrees
                // becomes (10,0,0); height is then dropped and z becomes the marker's local y.
                offset = RotateAroundPoint(offset, Vector3.up, angle);
                offset.y = 0;
                // Offsets are world units placed in scannerScreen's local space, so that
                // transform's scale decides how far the 25-unit range reaches on screen.
                loot.transform.localPosition = new Vector3(offset.x, offset.z, 0);
                nodes.Add(loot);
            }
        }
        public void ClearScannerScreen()
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                UnityEngine.Object.Destroy(nodes[i]);
            }
            nodes.Clear();
        }
        /// <summary>
        /// Each pass scans, redraws and then waits 0.35 s; state is checked only between passes,
        /// and power-off clears the markers itself.
        /// </summary>
        public IEnumerator ScannerEnum()
        {
            while (state)
            {
                isScanning = true;
                Scan();
                Render();
                yield return new WaitForSeconds(0.35f);
            }
            isScanning = false;           
        }

        /// <summary>
        /// The rotation is about the origin of relativePos, not about any world position.
        /// </summary>
        public Vector3 RotateAroundPoint(Vector3 relativePos, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            Vector3 r = q * relativePos;
            return r;
        }
    }
}
