/*
 * An enemy that roams the navmesh and walks to the nearest player ragdoll lying between heights
 * -20 and -55. Start launches a coroutine that runs every five seconds while no body is chosen.
 * Each pass calls FindDeadBody and heads to that body if one is found. Otherwise it asks
 * SetRandomTargetPosition for a new point, either when it has none yet or when it is within 2
 * units of the current one. Update passes the agent's speed to the animator.
 */
using BepInEx;
using NicholaScott.BepInEx.RuntimeNetcodeRPCValidator;
using UnityEngine;
using UnityEngine.AI;
using LethalLib.Modules;
using System.Collections.Generic;
using System.Collections;
using Unity.Netcode;
using BepInEx.Logging;
using static LethalLib.Modules.Enemies;
using ImmersiveCompany;
namespace ImmersiveCompany.ICEnemies
{
    internal class MeatusEnemy : EnemyAI
    {
        /// <summary>
        /// Set true once the first random point is picked and never reset here.
        /// </summary>
        private bool hasTarget = false;

        public Vector3 spawnPosition;

        public AudioClip walkSFX;
        public AudioClip consumeSFX;

        public GameObject targetRagdoll;

        /// <summary>
        /// The last random navmesh point; arrival means being within 2 units of it.
        /// </summary>
        Vector3 targetPos;

        public override void Start()
        {
            base.Start();
            // The coroutine loops forever, and nothing here stops it.
            StartCoroutine(SearchIntervalEnum());
        }

        public IEnumerator SearchIntervalEnum()
        {
            while (true)
            {
                if (targetRagdoll == null)
                {
                    if (FindDeadBody())
                    {
                        SetDestinationToPosition(targetRagdoll.transform.position, true);
                    }else
                    {
                        if (hasTarget)
                        {
                            if (Vector3.Distance(transform.position, targetPos) < 2)
                            {
                                if(targetRagdoll == null)
                                {
                                    SetRandomTargetPosition();
                                }
                            }
                        }else
                        {
                            SetRandomTargetPosition();
                        }
                    }
                }
                yield return new WaitForSeconds(5);
            }
        }


        public override void Update()
        {
            base.Update();
            creatureAnimator.SetFloat("MovementSpeed", this.agent.velocity.magnitude);
        }

        public bool FindDeadBody()
        {
            List<GameObject> results = new List<GameObject>();
            List<GameObject> bodies = StartOfRound.Instance.playerRagdolls;

            foreach (GameObject g in bodies)
            {
                // Only bodies with y strictly between -55 and -20 qualify; y = -30 counts, y = -10
                // does not.
                if(g.transform.position.y < -20 && g.transform.position.y > -55)
                {
                    results.Add(g);
                }
            }

            if(results.Count == 0)
            {
                return false;
            }

            // If every body is at least 999 units away, results[0] remains the choice.
            float distance = 999;
            GameObject target = results[0];

            foreach (GameObject g in results)
            {
                float current = Vector3.Distance(transform.position, g.transform.position);
                if(current < distance)
                {
                    distance = current;
                    target = g;
                }
            }

            targetRagdoll = target;
            return true;
        }

        public void SetRandomTargetPosition()
        {
            // The random offset is up to 25 units in any direction, including up and down.
            Vector3 randDirection = UnityEngine.Random.insideUnitSphere * 25;
            randDirection += transform.position;

            NavMeshHit nMHit;
            // Snaps the point to the nearest navmesh position within 25 units, using area mask 1.
            NavMesh.SamplePosition(randDirection, out nMHit, 25f, 1);
            targetPos = nMHit.position;
            hasTarget = true;
            SetDestinationToPosition(targetPos, true);
        }
    }
}
