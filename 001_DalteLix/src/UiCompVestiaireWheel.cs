/*
 * Builds a team as a list of SignatureTiny and drives a row of slot children to show it. Init
 * registers every UIComponent under the "Slots" child transform as a child. AddSignature appends a
 * member and moves the selection forward one slot, while RemoveSignature drops the last member and
 * moves back. The team is full once it has as many members as there are interactable children. The
 * validate button is enabled and unlocked only in that state.
 */
using System.Collections.Generic;

using DalteLix.UIComponent;

using UnityEngine;

public class UiCompVestiaireWheel : UIComponentComposite
{
    public UIComponentControllerInput btnValidate;

    /// <summary>
    /// Resolves to whichever child is currently selected, so it changes with MoveNext and MovePrev
    /// and is null when that child is not a slot.
    /// </summary>
    public UiCompVestiaireWheelSlot wheelSlot => GetSelectedChild() as UiCompVestiaireWheelSlot;

    public List<SignatureTiny> team = new List<SignatureTiny>();

    public int CountTeam => team.Count;
    public bool isTeamEmpty => team.Count <= 0;

    public bool isFullTeam()
    {
        return team.Count >= InteractableChildCount();
    }

    public bool hasSignature(SignatureTiny sign)
    {
        return team.Contains(sign);
    }

    public void setTeamEmpty(int maxSlots)
    {
        team.Clear();
        for (int i = 0; i < ChildCount(); i++)
        {
            UiCompVestiaireWheelSlot item = GetChildAt(i) as UiCompVestiaireWheelSlot;
            item.setDefault();
            // Slots at index maxSlots and above are disabled. For example, maxSlots 3 leaves slots
            // 0 to 2 usable.
            if (i >= maxSlots) item.Disable();
        }
        // Deselecting then selecting resets the selection, re-evaluates the validate button and
        // clears the selected slot's icons.
        Deselect();
        Select();
    }

    public override void Init()
    {
        base.Init();
        AutoFillWithChildren();
        evalValidateState();
    }

    public override void Select()
    {
        base.Select();
        evalValidateState();
        wheelSlot.setFocused(null);
    }

    public bool AddSignature(SignatureTiny sign)
    {
        // A duplicate is not added and the current fullness is returned unchanged.
        if (hasSignature(sign))
        {
            Debug.LogWarning("already has this signature : " + sign);
            return isFullTeam();
        }
        team.Add(sign);
        Debug.Log("team x" + CountTeam, this);

        bool full = isFullTeam();
        if (full)
        {
            // When the team is full, the selection is not advanced; the selected slot is only
            // deselected.
            wheelSlot.Deselect();
            Debug.Log("team is full, deselect wheel");
        }
        else
        {
            // The selection steps to the next slot, and that slot then shows the icons of the
            // member just added.
            MoveNext(1);
            wheelSlot.setFocused(sign);
            Debug.Log("team is not full, select wheel");
        }
        evalValidateState();

        return full;
    }

    void evalValidateState()
    {
        if (isFullTeam())
        {
            btnValidate.Enable();
            btnValidate.SetLocked(false);
        }
        else
        {
            btnValidate.Disable();
            btnValidate.SetLocked(true);
        }
    }

    public void RemoveSignature(SignatureTiny sign = null)
    {
        // Fullness is captured before removing, because it decides between restoring the selection
        // with Select and stepping back one slot.
        bool prevFull = isFullTeam();
        if (team.Count <= 0)
        {
            Debug.LogWarning("team is empty, can't remove more");
            return;
        }
        // The last member is always the one removed; the sign argument is only shown on the slot
        // stepped back to, and null clears it.
        team.RemoveAt(team.Count - 1);

        if (prevFull)
        {
            Select();
        }
        else
        {
            wheelSlot.setFocused(null);
            MovePrev(1);
            wheelSlot.setFocused(sign);
        }

        Debug.Log("rem :: new team count x" + CountTeam);
        evalValidateState();
    }

    Transform GetChildrenContainer()
    {
        return transform.Find("Slots");
    }
    /// <summary>
    /// Components are collected first and added afterwards; children of "Slots" without a
    /// UIComponent are skipped.
    /// </summary>
    void AutoFillWithChildren()
    {
        Transform container = GetChildrenContainer();
        var comps = new List<UIComponent>();
        for (int i = 0; i < container.childCount; i++)
        {
            UIComponent comp = container.GetChild(i).GetComponent<UIComponent>();
            if (comp != null) comps.Add(comp);
        }
        foreach (var comp in comps)
        {
            AddChild(comp);
        }
    }
}
