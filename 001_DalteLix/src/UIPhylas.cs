/*
 * Pools action and emotion bubbles under this object. fetch reuses a recycled bubble of the
 * requested type when there is one, and otherwise instantiates refAction or refEmotion and adds
 * the result to the pool. The shown code only adds to the pool and never removes from it, so
 * bubbles are kept for reuse rather than destroyed. recycleAll clears every bubble at once. hide
 * and the interrupt-all menu close bubbles through their close animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiPhylas : UiObjectSilencable
{
    public GameObject refEmotion;
    public GameObject refAction;

    public UiPhyla getPhylaByUid(string uid)
    {
        // A null or empty uid returns null; otherwise the first pooled bubble whose GameObject
        // name contains uid as a substring wins, in pool order.
        if (string.IsNullOrEmpty(uid)) return null;

        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].name.Contains(uid))
                return pool[i];
        }

        return null;
    }

    public void recycleAll()
    {
        Debug.Log(getStamp() + " recycling all x" + pool.Count + " phylas", this);

        for (int i = 0; i < pool.Count; i++)
        {
            // Bubbles that are already recycled are skipped inside recycle.
            pool[i].recycle();
        }
    }

    public void hide(UiPhyla phyla)
    {
        // Already recycled bubbles only get a warning; others close through their animation rather
        // than being cleared at once.
        if (phyla.isRecycled())
        {
            Debug.LogWarning(phyla.name + " is already recycled",this);
            return;
        }

        phyla.closePhyla();
    }

    public UiPhyla fetch(PhylaType type)
    {
        // A recycled bubble of the same type is always preferred over creating a new one.
        UiPhyla actuel = poolOfType(type);

        if (actuel == null)
        {
            Debug.Log(getStamp()+" creating new philo of type : " + type, this);
            actuel = create(type);
        }
        else
        {
            Debug.Log(getStamp()+" recycling " + actuel, actuel);
        }

        return actuel;
    }

    private UiPhyla poolOfType(PhylaType type)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].isRecycled() && pool[i].isPhylaOfType(type))
                return pool[i];
        }

        return null;
    }

    private UiPhyla create(PhylaType type)
    {
        UiPhyla created = null;
        // A type with no case, or a prefab lacking the expected component, leaves created null;
        // nothing is pooled and null is returned.
        switch (type)
        {
            case PhylaType.actions:
                created = Instantiate(refAction, transform).GetComponent<UiPhylaAction>();
                break;
            case PhylaType.emotions:
                created = Instantiate(refEmotion, transform).GetComponent<UiPhylaEmotion>();
                break;
        }

        if (created != null)
        {
            pool.Add(created);
        }

        return created;
    }

    private List<UiPhyla> pool = new List<UiPhyla>();

    #region debug menu

    [ContextMenu("log pool")]
    private void cmLogPool()
    {
        Debug.Log("logging x" + pool.Count + " phylas");

        for (int i = 0; i < pool.Count; i++)
        {
            Debug.Log(pool[i], pool[i]);
        }
    }

    [ContextMenu("interrupt all")]
    private void cmInterruptAll()
    {
        Debug.Log("recycling x" + pool.Count + " phylas");

        for (int i = 0; i < pool.Count; i++)
        {
            // Uses hide, so recycled bubbles only log a warning and live ones animate closed.
            hide(pool[i]);
        }
    }

    #endregion
}
