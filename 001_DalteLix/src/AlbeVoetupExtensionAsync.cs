/*
 * Base for asynchronous setup steps: launch starts execAsync and keeps its task, and IsBusy
 * reports whether that task is still pending, which AlbeVoetup polls before moving on.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

public abstract class AlbeVoetupExtensionAsync
    : MonoBehaviour
{
    UniTask task;

    public abstract UniTask execAsync();

    public void launch()
    {
        task = execAsync();
    }

    public bool IsBusy()
    {
        return task.Status == UniTaskStatus.Pending;
    }

    protected void log(string msg, object tar = null)
    {
        if (tar == null) { tar = this; }
        // Prefixes the message with the concrete type and logs with this component as context
        // unless another object is given.
        Debug.Log(string.Format("[SETUP:<b>EXTENSION:{0}</b>]           ", GetType()) + msg, tar as UnityEngine.Object);
    }
}
