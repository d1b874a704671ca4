/*
 * Resolves one BrainBase at run time, using the mode chosen in the inspector. The modes are the
 * selected brain, an identity string, a direct reference, an index in the selected brain's group,
 * an index in the TinyTeam singleton, a PlayMaker variable, or the lowest member of the selected
 * brain's stack. Get switches on selector and reads only the field that mode needs, and the
 * VisibleWhenEnum attributes show just that field in the inspector. Selected, ByIdentity and
 * ByReference also have static factory methods. Several modes start from the brain at the head of
 * TinySelector's controllables queue, so their result depends on what is selected when Get is
 * called.
 */
using HutongGames.PlayMaker;
using System;
using DalteLix.Singleton;
using UnityEngine;


[Serializable]
public class BrainSelector
{

    public SelectorType selector;

    /// <summary>
    /// Read through GetIdentity: when this is blank or whitespace, altIdentity's identity is used
    /// instead.
    /// </summary>
    [VisibleWhenEnum("selector", "ByIdentity"), TinyStringPicker]
    public string identity;
    [HideInInspector]
    public TinyJobSelector altIdentity;

    [VisibleWhenEnum("selector", "ByReference")]
    public BrainBase reference;

    [VisibleWhenEnum("selector", "ByIndexInTheGroup")]
    public int groupIndex;

    [VisibleWhenEnum("selector", "ByVestiaireIndex")]
    public int vestiaireIndex;

    [HideInInspector]
    [CheckForComponent(typeof(BrainBase))]
    [UIHint(UIHint.Variable)]
    public FsmGameObject playmakerVariable;

    public static BrainSelector Selected() => new BrainSelector { selector = SelectorType.Selected };
    public static BrainSelector ByReference(BrainBase reference) => new BrainSelector { selector = SelectorType.ByReference, reference = reference };
    public static BrainSelector ByIdentity(string identity) => new BrainSelector { selector = SelectorType.ByIdentity, identity = identity };

    /// <summary>
    /// Returns null rather than throwing when the PlayMaker variable is missing or empty, or when
    /// GetMemberAt gives no member for groupIndex; any value outside SelectorType throws
    /// NotSupportedException.
    /// </summary>
    public BrainBase Get()
    {
        switch (selector)
        {
            case SelectorType.Selected:
                return GetSelectedBrain();
            case SelectorType.ByIdentity:
                return SignatureTiny.browse(GetIdentity());
                 
            case SelectorType.ByReference:
                return reference;
            case SelectorType.ByIndexInTheGroup:
                return GetSelectedBrain().GetConcreteCapacityOfType<KappaCircusProxy>().GetMemberAt(groupIndex)?.brain;
            case SelectorType.ByVestiaireIndex:
                return Singleton<TinyTeam>.instance[vestiaireIndex];
            case SelectorType.FromPlaymakerVariable:
                return getPlaymakerValue();
            case SelectorType.StackBase:
                return GetSelectedBrain().GetConcreteCapacityOfType<KappaToStack>()?.GetLowest().brain;
            default:
                throw new NotSupportedException("Can't retrieve a brain this way");
        }
    }

    private BrainBase getPlaymakerValue()
    {
        if (playmakerVariable == null) {
            Debug.LogError("no playmaker variable given ?");
            return null;
        }
        if(playmakerVariable.Value == null) {
            Debug.LogError("no value given in playermaker variable");
            return null;
        }

        return playmakerVariable.Value.GetComponent<BrainBase>();
    }

    private BrainBase GetSelectedBrain()
    {
        return TinySelector.instance.getFromControllablesQueue<BrainBase>();
    }

    string GetIdentity()
    {
        if(string.IsNullOrWhiteSpace(identity)) {// fail safe
            return altIdentity.identity;
        }
        return identity;
    }

    public override string ToString()
    {
        string DefaultMessage()
        {
            // For example, a Selected selector prints "BrainSelector of type Selected", and
            // ByIdentity adds the resolved identity in parentheses.
            return string.Format("{0} of type {1}", GetType(), selector);
        }

        string msg;

        if (selector == SelectorType.ByIdentity) {
            msg = DefaultMessage() + " (" + GetIdentity() + ")";
        }
        else {
            msg = DefaultMessage();
        }

        return msg;
    }

    public enum SelectorType
    {
        Selected,
        ByIdentity,
        ByReference,
        ByIndexInTheGroup,
        ByVestiaireIndex,
        FromPlaymakerVariable,
        StackBase,
    }
}
