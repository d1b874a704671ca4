/*
 * Sets the findable flag of an OisterFindable to value. A null reference only logs a warning, and
 * the step completes either way.
 */
using DalteLix.Tico;
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutSetFindable : Ticout
{
    public OisterFindable findable;
    public bool value;

    public override void Execute(System.Action onDone)
    {
        if(findable == null)
        {
            Debug.LogWarning("ISSUE : null findable provided to ticout ??");
        }
        else findable.SetFindable(value);

        onDone?.Invoke();
    }
}
