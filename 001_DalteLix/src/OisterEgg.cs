/*
 * Tracks a group of eggs' growth stage and switches the Appearance visual state to match it: "0"
 * for little, "1" for mid, "2" for big and "3" for hatched. The public stage methods set the enum
 * and the visual together. The editor context menu entries call some of them after checking that
 * Appearance exists.
 */
using UnityEngine;

public class OisterEgg : OisterBase
{
    [Header("Egg state")]
    [SerializeField, ReadOnly]
    private EggliesState eggState;
    /// <summary>
    /// Read-only to other classes. Only the four stage methods change it, and the serialized field
    /// is shown read-only in the inspector.
    /// </summary>
    public EggliesState State
    {
        get => eggState;
        private set => eggState = value;
    }

    // Context menu function to set state to 0
    [ContextMenu("STATE 0")]
    private void test_1()
    {
        if (Appearance != null)
        {
            Grow_Lil();
        }
        else
        {
            Debug.Log("Can't find Appearance for " + this.name);
        }
    }

    // Context menu function to set state to 1
    [ContextMenu("STATE 1")]
    private void test_2()
    {
        if (Appearance != null)
        {
            Grow_Mid();
        }
        else
        {
            Debug.Log("Can't find Appearance for " + this.name);
        }
    }

    // Context menu function to set state to hatched
    [ContextMenu("STATE 2")]
    private void test_3()
    {
        if (Appearance != null)
        {
            // The "STATE 2" entry goes straight to hatched, so Grow_Big has no menu entry.
            Hatch();
        }
        else
        {
            Debug.Log("Can't find Appearance for " + this.name);
        }
    }

    /// <summary>
    /// Each stage method pairs one enum value with one visual key. Keep the two in step when adding
    /// stages.
    /// </summary>
    public void Grow_Lil()
    {
        State = EggliesState.LilEggs;
        Appearance.toggleVisualState("0");
    }

    public void Grow_Mid()
    {
        State = EggliesState.MidEggs;
        Appearance.toggleVisualState("1");
    }

    public void Grow_Big()
    {
        State = EggliesState.BigEggs;
        Appearance.toggleVisualState("2");
    }

    public void Hatch()
    {
        State = EggliesState.Hatched;
        Appearance.toggleVisualState("3");
    }
}
