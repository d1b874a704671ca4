/*
 * Preloads the base liflet pages of two bundles through GuardianFactory once setup allows it, then
 * dematerializes each presence that was loaded. The two bundles run as separate coroutines, while
 * the pages within a bundle are requested one after another.
 */
using System.Collections;
using UnityEngine;
using fwp.industries;
public class GuardianPreloader : TiniesObject
{
    public Bundle lanravex;
    public Bundle buildings;

    protected override bool isVerbose()
    {
        return base.isVerbose()
            || Terbosity.IsToggled(TerbositySection.factory);
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
        // In a game context, preloading also waits until a GameSetup has existed.
        if (TiniesBooter.isGameContext())
            yield return new WaitUntil(() => GameSetup.Existed);
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        StartCoroutine(execPreload(lanravex));
        StartCoroutine(execPreload(buildings));
    }

    IEnumerator execPreload(Bundle bundle)
    {
        if (bundle.lfBase == null)
            yield break;
        foreach (var sign in bundle.lfBase.Pages)
        {
            if (sign == null)
                continue;
            TiniesObject candidate = null;
            // The onReady callback clears the token and hands back the object; passing onReady
            // makes the factory wait for the object's ready state before calling it.
            var _token = true;
            GuardianFactory.Instance.request(sign.Identity,
                (tPresence) => { },
                (tObject) => 
                {
                    candidate = tObject;
                    _token = false;
                });
            yield return new WaitUntil(() => !_token);
            // A null candidate is logged and skipped, so the rest of the pages are still
            // requested.
            if (candidate == null)
            {
                Debug.LogError("could not preload : " + sign);
                continue;
            }
            var tp = candidate as TiniesPresence;
            if (tp != null)
            {
                // Each presence is dematerialized only after its delayed ready state, one page at
                // a time.
                yield return new WaitUntil(() => tp.IsReadyDelayed);
                tp.dematerialize();
            }
        }
    }

    [System.Serializable]
    public struct Bundle
    {
        public LifletSignatures lfBase;
        public LifletSignatures lfAverage;
        public LifletSignatures lfFull;
    }
}
