/*
 * Fetches audio clips through AddrAudioClip from the "medias" group.
 */
using System.Collections;
using UnityEngine;

public class UAudioAddressable : UnityAudioPlayer
{
    public virtual string getAddrPath() { return string.Empty; }
    public override IEnumerator execFetchClip(string clipPath, System.Action<AudioClip> loadedClip)
    {
        bool token = false;
        AddrAudioClip.load(clipPath, "medias", (clip) => {
            if (clip == null)
            {
                Debug.LogWarning("vaudio: no clip returned ?");
            }
            loadedClip?.Invoke(clip);
            token = true; 
        }
        );
        // The callback sets token only after loadedClip has run, so the coroutine ends after the
        // caller has the clip, even a null one.
        yield return new WaitUntil(() => token);
    }
}
