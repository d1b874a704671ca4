/*
 * Groups hint prompts under one canvas. validate collects every UiHintPrompt below the pivot,
 * inactive ones included. AnyHintVisible is false whenever the canvas is disabled. getHint finds a
 * prompt by name suffix.
 */
using UnityEngine;

public class UiHints : TiniesAtom
{
    public Canvas        pivot;
    [SerializeField]
    private UiHintPrompt[] hints;

    public void SetVisibility(bool visible)
    {
        pivot.enabled = visible;
    }

    public void init()
    {
        if (!pivot.enabled)
        {
            pivot.enabled = true;
        }
    }

    public bool AnyHintVisible
    {
        get
        {
            // A disabled canvas counts as no visible hint, whatever the prompts report.
            if (!pivot.enabled)
                return false;
            foreach (var hint in hints)
            {
                if (hint.isVisible())
                    return true;
            }

            return false;
        }
    }
    public void validate()
    {
        hints = pivot.GetComponentsInChildren<UiHintPrompt>(true);
    }

    public UiHintPrompt getHint(string hintUID)
    {
        foreach (var each in hints)
        {
            // The first suffix match wins. For example, "jump" matches both "hint_jump" and
            // "hint_doublejump", in array order. Returns null when nothing matches.
            if (each.name.EndsWith(hintUID)) { return each; }
        }

        return null;
    }
}
