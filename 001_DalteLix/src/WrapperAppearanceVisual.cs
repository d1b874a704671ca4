using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An appearance with visual states: children of the visual pivot named "state_" + state, one of
/// them shown at a time.
/// </summary>
public class WrapperAppearanceVisual : WrapperAppearance
{
    const string state_prefix = "state_";

    readonly List<Transform> states = new List<Transform>();

    public Transform ActiveStatePivot { get; private set; }
    public bool HasStates => states.Count > 0;

    public WrapperAppearanceVisual(MonoBehaviour owner) : base(owner)
    {
    }

    public WrapperAppearanceVisual setup()
    {
        fetchStates();
        return this;
    }

    public override void refetch()
    {
        base.refetch();
        fetchStates();
    }

    void fetchStates()
    {
        states.Clear();
        ActiveStatePivot = null;
        foreach (Transform child in pivotSymbol)
        {
            if (!child.name.StartsWith(state_prefix)) continue;
            states.Add(child);
            if (ActiveStatePivot == null && child.gameObject.activeSelf) ActiveStatePivot = child;
        }
    }

    Transform getState(string state)
    {
        string stateName = state_prefix + state;
        foreach (Transform child in states)
        {
            if (child != null && child.name == stateName) return child;
        }
        return null;
    }

    /// <summary>
    /// Shows the state and hides the others; false, changing nothing, when there is no such state.
    /// </summary>
    public bool toggleVisualState(string state)
    {
        Transform target = getState(state);
        if (target == null)
        {
            if (_verbose) Debug.LogWarning("appearance:" + owner + " has no state " + state, owner);
            return false;
        }

        foreach (Transform child in states)
        {
            if (child != null) child.gameObject.SetActive(child == target);
        }
        ActiveStatePivot = target;
        if (_verbose) Debug.Log("appearance:" + owner + " state " + state, owner);
        return true;
    }

    public bool toggleVisualState(string parent, string sub)
    {
        return toggleVisualState(parent, sub, null);
    }

    /// <summary>
    /// Inside the parent (a state, or a child of the visual pivot) and its category child when one
    /// is given, shows the child named sub and hides its siblings; a null sub hides them all.
    /// </summary>
    public bool toggleVisualState(string parent, string sub, string category)
    {
        Transform group = getState(parent);
        if (group == null) group = pivotSymbol.Find(parent);
        if (group != null && !string.IsNullOrEmpty(category)) group = group.Find(category);
        if (group == null)
        {
            if (_verbose) Debug.LogWarning("appearance:" + owner + " has no group " + parent + "/" + category, owner);
            return false;
        }

        bool found = false;
        foreach (Transform child in group)
        {
            bool show = child.name == sub;
            child.gameObject.SetActive(show);
            found |= show;
        }
        if (_verbose) Debug.Log("appearance:" + owner + " " + parent + "/" + category + " : " + sub, owner);
        return found;
    }

    public override string stringify()
    {
        string r = base.stringify();
        r += " states x" + states.Count;
        if (ActiveStatePivot != null) r += " active:" + ActiveStatePivot.name;
        return r;
    }
}
