/*
 * Sets the image's sprite once at Awake: Switch builds use the entry for nin_switch, all others
 * the first entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiPlatformImageSwapper : MonoBehaviour
{
    public Image img;

    public Assoc[] platforms;

    [Serializable]
    public class Assoc
    {
        public TiniesControllerSwapper.Platform platform;
        public Sprite sprite;
    }

    Assoc get(TiniesControllerSwapper.Platform platform)
    {
        foreach (Assoc assoc in platforms)
            if (assoc.platform == platform)
                return assoc;

        // With no matching platform the first entry is used, so platforms needs at least one
        // element or indexing it throws.
        return platforms[0];
    }

    void Awake()
    {
        if (TiniesStatics.IsSwitchPlatform) img.sprite = get(TiniesControllerSwapper.Platform.nin_switch).sprite;
        else img.sprite = platforms[0].sprite;
    }
}
