/*
 * Buzz subclass created at runtime start. Whenever the locker count changes, it holds the
 * loading-screen lock during hard locking and releases it otherwise.
 */
using fwp.buzz;
using UnityEngine;

public class TiniesBuzz : Buzz
{
    [RuntimeInitializeOnLoadMethod]
    static void create()
    {
        new TiniesBuzz();
    }

    public TiniesBuzz() : base()
    {
        onLockersCountChanged += (buzz) =>
        {
            if (isLockingHard())
            {
                TinyScreenLoading.lockSet(this);
            }
            else
            {
                TinyScreenLoading.lockRelease(this);
            }
        };
    }

}
