/*
 * Finds or creates a tiny critter for a job and prepares it at a pivot. fetch returns an existing
 * match unless duplicates are allowed. Otherwise generate reuses a free critter of that job or
 * builds one from FactoryTiny, checks its job, prepares it and stores it in instance. Results
 * reach callers through onSpawned, which receives null when a matching critter is already
 * materialized or in the team.
 */
using System;
using DalteLix.Debug;
using UnityEngine;
using DalteLix.Singleton;

public class TinySpawner
{
    /// <summary>
    /// Set only by generate after preparation; fetch returning an existing critter leaves it
    /// unchanged.
    /// </summary>
    public BrainCritterTiny instance { get; private set; }
    Transform toSpawnPivot;
    public string job;
    public string spawnMark;
    public bool ephemeral;
    public bool allowDuplicate;

    public Component owner;

    /// <summary>
    /// instance alone is not enough; the critter must also report IsReadyDelayed.
    /// </summary>
    public bool HasSpawned => instance != null && instance.IsReadyDelayed;

    public TinySpawner(string job, Transform pivot)
    {
        toSpawnPivot = pivot;
        this.job = job;
    }

    public void attach(Component owner)
    {
        this.owner = owner;
    }

    void log(string msg, object tar = null)
    {
        if (!Terbosity.IsToggled(TerbositySection.spawn)) return;
        // An attached owner replaces the given target as the log's context object.
        if (owner != null) tar = this.owner;
        Debug.Log(msg, tar as UnityEngine.Object);
    }

    public BrainCritterTiny fetch(System.Action<BrainCritterTiny> onSpawned = null)
    {
        // fetchs existing merlie
        if (!allowDuplicate)
        {
            BrainCritterTiny merlie = fetchExisting();
            if (merlie != null)
            {
                onSpawned?.Invoke(merlie);
                return merlie;
            }
        }

        // no merlie found on scene or allowDuplicate, spawns one
        generate(onSpawned);
        // A generated critter arrives only through onSpawned; this return is always null.
        return null;
    }

    public BrainCritterTiny fetchExisting()
    {
        var critters = TinyFacebook.getGroup<BrainCritterTiny>();
        foreach (var critter in critters)
        {
            if (critter.signature.isSub(job))
            {
                return critter;
            }
        }

        return null;
    }

    public void generate(System.Action<BrainCritterTiny> onSpawned, bool allowUsed = false)
    {
        log("generate : " + job);
        BrainCritterTiny toSpawn = null;

        var tinies = TinyFacebook.getGroup<BrainCritterTiny>();
        // There is no break, so the last matching critter wins. Any match that is materialized, or
        // already in the team, ends the search with a null callback.
        foreach (var critter in tinies)
        {
            if (critter.signature.isSub(job))
            {

                if (allowUsed == false && critter.isMaterialized())
                {
                    log("already used ? " + critter);
                    onSpawned?.Invoke(null);
                    return;
                }

                if (DalteLix.Singleton.Singleton<TinyTeam>.instance.Contains(critter))
                {
                    log("can't spawn, already in the team");
                    onSpawned?.Invoke(null);
                    return;
                }

                toSpawn = critter;

                log("found preexisting : " + critter);
            }
        }

        if (toSpawn == null)
        {
            log("generating *new* " + job);

            toSpawn = FactoryTiny.get().browse(job, true);
        }

        // Matches were found with isSub, but the result must also pass isJob, or this throws after
        // logging the pivot.
        if (!toSpawn.signature.isJob(job))
        {
            if (toSpawnPivot != null)
            {
                Debug.LogError("issue on tiny spawn by " + toSpawnPivot.name);
            }
            throw new Exception(string.Format("{0} spawned merlie is not of job : {1}. Probably due to a signature mismatch", toSpawn, job));
        }


        // prepareInstance runs before instance is set and the callback fires, and its early return
        // still lets both happen.
        prepareInstance(toSpawn);
        instance = toSpawn;
        onSpawned?.Invoke(toSpawn);
    }

    void prepareInstance(BrainCritterTiny spawned)
    {
        log("setup : " + spawned.name, spawned);

        // pivot positionning
        if (toSpawnPivot != null)
        {
            // A missing parent MiomeHandle is logged, but positioning still goes ahead.
            var pivotInMiome = toSpawnPivot.GetComponentInParent<MiomeHandle>();
            if (pivotInMiome == null)
            {
                // missing parent MiomeHandle from logical layer ; only works with MiomeObject with specified carrier : ( like CritterTiny )
                Debug.LogError("no carrying miome found for " + toSpawnPivot.name + " which is required by spawner", toSpawnPivot);
            }
            else
            {
                spawned.linkMiome(pivotInMiome);
            }

            log("spawner.spawn-ing at : " + toSpawnPivot.name + "@" + toSpawnPivot.position, toSpawnPivot);

            // without position, it can do Overlap-ing stuff and make botag be promoted instead of spawnd
            spawned.spawnAt(toSpawnPivot.position);
        }

        // Checked only with a pivot, whose scene needs a matching MiomeHandle.
        if (toSpawnPivot != null && MiomesStreamer.getMiomeHandleByOwner(toSpawnPivot.gameObject) == null)
        {
            Debug.LogError(Time.frameCount.ToString() + " @ could not fetch MiomeHandle for scene : " + toSpawnPivot.gameObject.scene.name, toSpawnPivot);
            Debug.LogError("MiomeStreamer did not create the matching MiomeHandle yet ?");

            Debug.LogError("spawned merlie need to be linked to parent logic miome");
            // Returning here skips materialize, ephemeral, mark and SetPlayable, leaving the
            // critter only positioned and linked.
            return;
        }

        // Without a pivot, preparation starts here, with no miome link and no position.
        if (spawned.isMaterialized() == false)
        {
            log("+materialize");
            spawned.materialize();
        }

        if (ephemeral)
        {
            log("+ephemeral");
            spawned.optInEphemeral();
        }

        if (!string.IsNullOrEmpty(spawnMark))
        {
            log("+mark : " + spawnMark);
            spawned.setMark(spawnMark);
        }

        BrainUtility.SetPlayable(spawned, false);
    }
}
