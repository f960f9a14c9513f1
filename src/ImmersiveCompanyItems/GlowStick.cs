/*
 * Implements a light item that, once triggered, shows a child light, sets a green emission and
 * plays a snap sound; nothing in this file resets activated, so it stays lit. Use goes through the
 * network manager, whose RPCs call Activate on the server and on clients. Pocketing hides the
 * light, and equipping shows it again only if already lit.
 */
using UnityEngine;
using LethalLib.Modules;
using Unity.Netcode;

namespace ImmersiveCompany.ImmersiveCompanyItems
{
    public class GlowStick : GrabbableObject
    {
        public GameObject light; // The child object of this
        public AudioClip snapSFX;
        public bool activated = false;

        /// <summary>
        /// Nothing changes locally here; the object's network id is sent so the server and clients
        /// each run Activate.
        /// </summary>
        public override void ItemActivate(bool used, bool buttonDown = true)
        {
            if (!activated)
            {
                ImmersiveCompanyNetManager.instance.Glowstick_ActivateAndSync(base.NetworkObjectId);
            }
        }
        /// <summary>
        /// The activated guard makes repeat calls harmless, which matters on a host, where both the
        /// server RPC and the client RPC call this on the same object.
        /// </summary>
        public void Activate()
        {
            if (!activated)
            {
                light.SetActive(true);
                // Color.green is (0,1,0,1), so the emission becomes (0,5,0,5).
                SetMaterialIntensity(5);
                AudioSource glowAudio = this.gameObject.GetComponent<AudioSource>();
                glowAudio.PlayOneShot(snapSFX);
                activated = true;
            }
        }

        public void SetMaterialIntensity(float intensity)
        {
            var renderer = this.gameObject.GetComponent<MeshRenderer>();
            renderer.material.SetColor("_EmissionColor", Color.green * intensity);
        }

        public override void PocketItem()
        {
            base.PocketItem();
            light.SetActive(false);
        }
        public override void EquipItem()
        {
            base.EquipItem();
            if (activated)
            {
                light.SetActive(true);
            }
        }
    }
}
