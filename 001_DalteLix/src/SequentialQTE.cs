/*
 * Runs its child events one after another, cycling through them repeat times. Each child success
 * adds 1/(count × repeat) to progress, so the base update succeeds once every run is done. A child
 * failure or timeout fails the whole sequence. When resumable, progress and position survive a
 * failure so the next launch continues from there.
 */
using System.Collections;
using UnityEngine;

public class SequentialQTE : CompositeQTE
{
    public System.Action<int> subSuccess;
    public System.Action<int> subFailure;

    [SerializeField]
    [Min(1)] 
    private int repeat = 1;

    /// <summary>
    /// One-based number of the current pass through the children.
    /// </summary>
    int cur_seq = 1;

    [SerializeField]
    private bool resumable;
    private int current;
    /// <summary>
    /// Progress at the last child failure. Zero means start fresh on the next launch.
    /// </summary>
    private float savedProgress;

    [SerializeField]
    float delayBeforeSubQTE = 0f;

    public float DelayBeforeSubQTE
    {
        get { return delayBeforeSubQTE; }
        set { delayBeforeSubQTE = value; }
    }

    public int Repeat
    {
        get { return repeat; }
        set { repeat = value; }
    }

    protected override void OnLaunch()
    {
        base.OnLaunch();
        
        // Launch has just reset progress and timer, so both are restored. With maxTime 10 and
        // saved progress 0.5, the timer resumes at 5. current is kept, so the failed child runs
        // again.
        if (resumable && savedProgress != 0)
        {
            progress = savedProgress;
            timer = progress * maxTime;
        }
        else
        {
            current = 0;
            cur_seq = 1;
        }
        
        LaunchSubQTE(current);
    }

    void LaunchSubQTE(int index)
    {
        QTE qte = this[index];
        // Subscribing before Launch ensures an immediate outcome is still heard.
        SubscribeTo(qte);
        qte.Launch();
    }

    IEnumerator LaunchSubQTEDelayed(int index)
    {
        Debug.Log("Launch SubQTE after delay : " + delayBeforeSubQTE.ToString());
        yield return new WaitForSeconds(delayBeforeSubQTE);
        LaunchSubQTE(index);
    }

    public int GetCount()
    { 
       return count;
    }

    public int GetCurrentSequence()
    {
        return cur_seq;
    }

    private void OnQteSuccess()
    {
        
        subSuccess?.Invoke(current);
        UnsubscribeFrom(current);
        // With count 3 and Repeat 2, each success adds 1/6; the sixth brings progress to 1.
        progress += 1f / ((count)*Repeat);
        if (progress < 1f)
        {
            // After the last child, current wraps to 0 and the pass counter increases.
            current = (current + 1) % count;
            if (current == 0)
            {
                cur_seq++;
            }

            if (delayBeforeSubQTE == 0)
            {
                    LaunchSubQTE(current);
            }
            else
            {
                StartCoroutine(LaunchSubQTEDelayed(current));
            }
            
        }
        else
        {
            // A finished sequence clears its saved progress, so the next launch starts from the
            // first child.
            savedProgress = 0;
        }

    }

    void OnQteFailure()
    {
        subFailure?.Invoke(current);
        UnsubscribeFrom(current);
        savedProgress = progress;
        // The base update turns this flag into the sequence's own failure on its next frame.
        MarkAsFailed();
    }

    protected override void OnTimeIsUp()
    {
        // Unsubscribing first keeps the child's failure from reaching OnQteFailure, so a timeout
        // leaves savedProgress unchanged.
        UnsubscribeFrom(current);
        this[current].MarkAsFailed();
    }

    void UnsubscribeFrom(int index)
    {
        QTE qte = this[index];
        UnsubscribeFrom(qte);
    }

    void UnsubscribeFrom(QTE qte)
    {
        qte.success -= OnQteSuccess;
        qte.failure -= OnQteFailure;
    }

    void SubscribeTo(QTE qte)
    {
        qte.success += OnQteSuccess;
        qte.failure += OnQteFailure;
    }
}
