/*
 * Provides an object matching identity, either by reusing an existing one or by extracting it from
 * SignatureFactory. It then spawns it at spawnPoint, sets brain playability and materializes it.
 * Execute picks the source and onExtracted does the placement. The result and its GameObject are
 * written back to the public fields.
 */
using System;
using TMPro;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine;
using Cinemachine;
using DalteLix.Singleton;
using DalteLix.Tico;

[Serializable]
public class TicoutSpawnObjectByIdentity : Ticout {
    public TinyIdentity identity;
    public Transform spawnPoint;
    public GameObject ObjGameobject;
    public TiniesPresence ObjPresence;
    public TiniesObject ObjExtracted;
    public bool makePlayable;
    public bool forceDuplicate;

    public bool preventMiomeLink;

    /// <summary>
    /// Logs when either the tico or the spawn verbosity section is toggled.
    /// </summary>
    protected override bool IsVerbose() {
        return Terbosity.IsToggled(TerbositySection.tico) || Terbosity.IsToggled(TerbositySection.spawn);
    }

    public override void Execute(Action onDone) {
        log("execute.identity : " + identity);
        if (forceDuplicate) {
            log("force duplicate for spawning : " + identity);
        }
        
        
        // Without forceDuplicate, a tiny identity reuses a tiny whose signature matches
        // identity.sub. The loop never breaks, so with two matches the last one in the group wins.
        if(!forceDuplicate && identity.meta == MetaType.tiny) {
            foreach( BrainCritterTiny tiny in TinyFacebook.getGroup<BrainCritterTiny>()) {
                if (tiny.signature.isJob(identity.sub)) {
                    ObjExtracted = tiny;
                }
            }
        }

        // A non-null ObjExtracted, whether found above or left in the field earlier, skips
        // extraction and completes synchronously.
        if (ObjExtracted != null) {
            log("execute.recycled\t: "+ObjExtracted, ObjExtracted);
            onExtracted(ObjExtracted as TiniesPresence);
            onDone?.Invoke();
            return;
        }
        
        log("...extract-ing identity:" + identity);
        // Otherwise the step completes only when the asynchronous extraction calls back.
        SignatureFactory.extractAsync(
            identity, 
            (candidate) => {
                log("extract-ed identity:" + identity);
                onExtracted(candidate);
                onDone?.Invoke();
            }
            );
    }
    
    private void onExtracted(TiniesPresence candidate) {
        ObjExtracted = candidate;
        log("spawn.factory\t: "+ObjExtracted, ObjExtracted);

        if(spawnPoint == null) {
            Debug.LogError("no spawn point given to spawn : "+identity);
        }
        else {
            ObjExtracted.spawnAt(spawnPoint);
        }

        ObjGameobject = ObjExtracted.gameObject;

        BrainBase brainSpawned = ObjExtracted as BrainBase;
        if (brainSpawned != null) {
            log("spawn.playable:"+makePlayable);
            BrainUtility.SetPlayable(brainSpawned, makePlayable);

            // Linking a miome by the spawn point's scene happens only for non-playable brains,
            // with a spawn point, and with preventMiomeLink off.
            if (!makePlayable && !preventMiomeLink && spawnPoint != null) {
                log("spawn.link.miome:"+spawnPoint.gameObject.scene.name);
                brainSpawned.linkMiomeByScene(spawnPoint.gameObject.scene);
            }
        }
        
        // Any spawned presence, brain or not, is materialized here.
        if (candidate != null && !candidate.isMaterialized()) {
            candidate.materialize();
        }
    }
}
