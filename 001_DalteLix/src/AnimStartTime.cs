/*
 * On start, restarts the current state of every animator layer at a chosen normalized time, either
 * random per layer or one fixed value. Awake falls back to an Animator on the same GameObject; if
 * there is none, both start-time methods return without doing anything.
 */
using UnityEngine;

public class AnimStartTime : AnimWrapper
{
    [SerializeField]
    Animator animator;
    [SerializeField]
    bool randomizeStartTime = true;
    [SerializeField]
    bool specificStartTime = false;
    [SerializeField]
    float specificStartTimeIs;

    void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
            if (animator == null)
            {
                Debug.LogWarning("Couldn't find any Animator here", gameObject);
            }
        }
    }

    void Start()
    {
        if (randomizeStartTime)
        {
            RandomizeStartTime();
        }
        // Runs after the random pass, so with both options on, the fixed time is what remains.
        if (specificStartTime)
        {
            // Clamped to [0, 1], e.g. 1.4 becomes 1 and -0.2 becomes 0.
            if (specificStartTimeIs < 0)
                specificStartTimeIs = 0;
            if (specificStartTimeIs > 1)
                specificStartTimeIs = 1;
            SpecifyStartTime(specificStartTimeIs);
        }
    }

    void RandomizeStartTime()
    {
        if (animator == null)
            return;

        int layersCount = animator.layerCount;

        for (int layerIdx = 0; layerIdx < layersCount; layerIdx++)
        {
            // Float Range includes both ends, so each layer gets its own value in [0, 1].
            float rand = UnityEngine.Random.Range(0, 1f);
            int currentStateHash = animator.GetCurrentAnimatorStateInfo(layerIdx).fullPathHash;
            // Playing the same state hash with a normalized time restarts that layer's current
            // state at that point, e.g. 0.5 is halfway through.
            animator.Play(currentStateHash, layerIdx, rand);
        }
    }

    void SpecifyStartTime(float time)
    {
        if (animator == null)
            return;

        int layersCount = animator.layerCount;

        for (int layerIdx = 0; layerIdx < layersCount; layerIdx++)
        {
            int currentStateHash = animator.GetCurrentAnimatorStateInfo(layerIdx).fullPathHash;
            animator.Play(currentStateHash, layerIdx, time);
        }
    }
}
