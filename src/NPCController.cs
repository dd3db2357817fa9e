/*
 * Controls a walking NPC that shows a random mesh and material variant, pauses at path nodes,
 * drops a pickup when its pause ends, and dies on any damaging attack. Until it has dropped a
 * pickup it signals the tutorial while near the centre line and again shortly after dying. On
 * death it releases attackers on its own trigger, notifies its attackers and enables the ragdoll
 * timeout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NPCController : ActorAttackTarget
{
    public float waitTime = 3f;

    Transform trans;
    ActorMovement movement;
    AttackTrigger trigger;
    ZombieAnimation anim;
    float waitTimer;
    bool dying;
    bool droppedPickup;

    void Awake()
    {
        trans = transform;
        movement = GetComponent<ActorMovement>();
        anim = GetComponent<ZombieAnimation>();
        trigger = GetComponent<AttackTrigger>();
    }

    void Start()
    {
        SkinnedMeshRenderer[] meshs = GetComponentsInChildren<SkinnedMeshRenderer>();
        // The int overload of Random.Range excludes the upper bound, so every mesh can be picked.
        SkinnedMeshRenderer mesh = meshs[UnityEngine.Random.Range(0, meshs.Length)];
        mesh.enabled = true;
        Material material = mesh.sharedMaterial;

        Material varMat = TextureManager.GetMaterialVariation(material.name);
        if (varMat != null)
            mesh.sharedMaterial = varMat;
    }

    void FixedUpdate()
    {
        if (dying)
            return;

        if (waitTimer > 0f)
        {
            // Handle wait time
            waitTimer -= Time.fixedDeltaTime;
            // The pickup spawns when the pause runs out, and droppedPickup then turns off the
            // tutorial check below.
            if (waitTimer <= 0f)
            {
                movement.Resume();
                PickupSpawner.Spawn(null, transform.position);
                droppedPickup = true;
            }
        }
        else if (!droppedPickup)
        {
            // Tutorial NPC processing
            if (Mathf.Abs(trans.position.x) < 1.75f)
            {
                // At the centerline, send a message to the tutorial system
                Hashtable args = new Hashtable();
                args["target"] = trans;
                MessagePasser.send("tutorial-NPC-start", args);
            }
        }
    }

    void OnReachedPathNode()
    {
        // Wait for a tiny bit
        movement.Stop();
        waitTimer = waitTime;
    }

    void OnReachedPathEnd()
    {
        trigger.ReleaseAll();
        OnDeath();
        GameObject.Destroy(gameObject);
    }

    public override void _onAttack(ActorAttack attacker, int damage, Vector3? direction, Vector3? location)
    {
        // Zero-damage attacks are ignored, so any hit of 1 or more kills.
        if (damage == 0) return;

        dying = true;
        movement.Stop();
        attacker.OnTargetDeath();
        trigger.ReleaseAll();

        // Destroyed after ReleaseAll so no new attackers are queued on a dying NPC.
        GameObject.Destroy(trigger);

        // Notify attacker of death
        OnDeath();

        StartCoroutine(deathRoutine());
    }

    IEnumerator deathRoutine()
    {
        AudioStore.Play("npc-death");
        anim.ClearAnimationsFinished();
        anim.dead = true;

        float? tutorialWait = null;
        // Only an NPC killed before dropping a pickup reports its death to the tutorial, half a
        // second later.
        if (!droppedPickup)
            tutorialWait = 0.5f;

        RagdollTimeout timeout = GetComponent<RagdollTimeout>();
        timeout.enabled = true;

        if (tutorialWait != null)
        {
            while (tutorialWait != null && tutorialWait > 0f)
            {
                yield return new WaitForEndOfFrame();

                tutorialWait -= Time.deltaTime;
                if (tutorialWait != null && tutorialWait <= 0f)
                {
                    // Notify tutorial behavior that this NPC died
                    MessagePasser.send("tutorial-NPC-death", null);
                    tutorialWait = null;
                }
            }
        }
    }
}
