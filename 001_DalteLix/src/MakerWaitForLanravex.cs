/*
 * Waits until a tiny exists for each target signature. Unless forceSpawn is set, entry finishes at
 * once when the BrainCritterTiny group already matches every target. Otherwise a coroutine takes
 * the targets in order and polls every 0.05 s for each one. With forceSpawn, it instead spawns a
 * missing tiny at the FSM's GameObject and waits for the spawn to complete.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

public class MakerWaitForLanravex : FsmStateAction
{
    public SignatureTiny[] targets;
    public bool forceSpawn;

    public override void OnEnter()
    {
        base.OnEnter();
        if (!forceSpawn && this.hasLanravex())
        {
            Finish();
            return;
        }

        StartCoroutine(execCheck());
    }
    IEnumerator execCheck()
    {
        BrainCritterTiny cand = null;
        foreach (SignatureTiny sig in this.targets)
        {
            cand = null;
            while (cand == null)
            {
                cand = SignatureTiny.browse(sig.IdentitySub);
                if (cand == null && forceSpawn)
                {
                    TinySpawner spawn = new TinySpawner(sig.IdentitySub, this.Fsm.GameObject.transform);
                    spawn.fetch(null);
                    yield return new WaitUntil(() => { return spawn.HasSpawned; });
                }
                else
                {
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
        Finish();

    }

    bool hasLanravex()
    {
        var grp = TinyFacebook.getGroup<BrainCritterTiny>();
        int countValidated = 0;
        foreach (var t in this.targets)
        {
            bool isValidated = false;
            foreach (var item in grp)
            {
                if (item.signature.compare(t))
                {
                    isValidated = true;
                }
            }
            if (isValidated)
            {
                countValidated++;
            }
        }

        // An empty targets array counts as satisfied. Each array entry needs a match, but one tiny
        // can satisfy several identical entries.
        return countValidated >= this.targets.Length;
    }
}
