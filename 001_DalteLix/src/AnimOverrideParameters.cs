/*
 * On start, sets one bool parameter on an Animator to boolValue, using the one on this GameObject
 * if none is assigned; an empty boolName skips this.
 */
using UnityEngine;

public class AnimOverrideParameters : AnimWrapper
{
    [SerializeField]
    Animator animator;
    public bool boolValue = true;
    public string boolName = "";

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
        if (boolName != "")
            animator.SetBool(boolName, boolValue);
    }
}
