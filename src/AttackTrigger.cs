/*
 * Watches a sphere around a target for Enemy-layer attackers, queues each new one and halts its
 * movement, then hands out a fixed number of attack slots in queue order. Attackers free their
 * slot through AttackRelease, and ReleaseAll tells every slotted and queued attacker that the
 * target died. For the player the sphere grows with the queue and slotted attackers are spread
 * sideways.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackTrigger : MonoBehaviour
{
    public bool isPlayer;
    public float triggerRadius = 3f;

    /// <summary>
    /// Number of attack slots; read once in Awake, so later changes have no effect.
    /// </summary>
    public int simultaneousAttackers = 1;
    public float attackerSpread = 2f;
    public GameObject target;

    Transform targetLocation;
    ActorAttackTarget targetScript;
    Transform trans;
    Queue<ActorAttack> attackerQueue;
    ActorAttack[] currentAttackers;

    void Awake()
    {
        // With no target set, the trigger guards its own object.
        if (target == null)
            target = gameObject;

        targetLocation = target.transform;
        targetScript = target.GetComponent<ActorAttackTarget>();
        trans = transform;
        attackerQueue = new Queue<ActorAttack>();

        currentAttackers = new ActorAttack[simultaneousAttackers];
    }

    void FixedUpdate()
    {
        // The player radius grows with waiting attackers: 5 queued gives 2 + 1.5 = 3.5.
        if (isPlayer)
            triggerRadius = 2f + attackerQueue.Count * .3f;

        Collider[] hit = Physics.OverlapSphere(targetLocation.position, triggerRadius);
        foreach (Collider col in hit)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                ActorAttack attacker = col.GetComponent<ActorAttack>();
                // The started flag keeps an attacker already queued or slotted, here or at another
                // trigger, from being queued again.
                if (attacker != null && !attacker._attackStarted)
                {
                    // Start attack procedure
                    attackerQueue.Enqueue(attacker);
                    attacker._attackStarted = true;

                    ActorMovement movement = col.GetComponent<ActorMovement>();
                    if (movement != null)
                    {
                        print("Stopping " + col.name);
                        movement.Stop();
                        movement.enabled = false;

                        if (isPlayer)
                            movement.Finish();
                    }

                    ZombieAnimation anim = col.GetComponent<ZombieAnimation>();
                    if (anim != null)
                        anim.idle = true;

                    attacker.OnTrigger(targetScript, this);
                }
            }
        }

        // Fills each empty slot from the queue head; the slot index is stored on the attacker so
        // AttackRelease can clear it.
        for (int i = 0; i < currentAttackers.Length; i++)
        {
            if (currentAttackers[i] == null && attackerQueue.Count > 0)
            {
                ActorAttack attacker = attackerQueue.Dequeue();
                attacker._triggerIndex = i;
                currentAttackers[i] = attacker;

                Vector3 attackPosition = targetLocation.position;
                if (isPlayer && currentAttackers.Length > 1)
                {
                    // Spreads slots evenly around x = 0: with 3 slots and spread 2, i = 0, 1, 2
                    // gives x = -1, 0, 1. This replaces the target's x rather than offsetting it.
                    float pct = (float)i / (currentAttackers.Length - 1);
                    attackPosition.x = attackerSpread * (pct - 0.5f);
                }

                attacker.OnAttack(attackPosition, targetScript, this);
            }
        }
    }

    public void AttackRelease(ActorAttack attacker)
    {
        // An index of -1 means the attacker never got a slot.
        if (attacker._triggerIndex >= 0)
            currentAttackers[attacker._triggerIndex] = null;

        if (isPlayer && attackerQueue.Count > 0)
        {
            foreach (ActorAttack a in attackerQueue)
            {
                // Nudges every waiting attacker 0.3 units back over half a second.
                iTween.MoveTo(a.gameObject, a.transform.position + Vector3.back * .3f, .5f);
            }
        }
    }

    public void ReleaseAll()
    {
        for (int i = 0; i < currentAttackers.Length; i++)
        {
            // Trigger death actions
            if (currentAttackers[i] != null)
                currentAttackers[i].OnTargetDeath();

            currentAttackers[i] = null;
        }

        // Queued attackers are notified but stay in the queue.
        foreach (ActorAttack attacker in attackerQueue)
        {
            attacker.OnTargetDeath();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Falls back step by step so the gizmo still draws in the editor before Awake has cached
        // anything.
        if (targetLocation != null)
            Gizmos.DrawWireSphere(targetLocation.position, triggerRadius);
        else if (target != null && target.transform != null)
            Gizmos.DrawWireSphere(target.transform.position, triggerRadius);
        else if (trans == null)
            Gizmos.DrawWireSphere(transform.position, triggerRadius);
        else
            Gizmos.DrawWireSphere(trans.position, triggerRadius);
    }
}
