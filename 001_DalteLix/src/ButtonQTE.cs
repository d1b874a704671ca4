/*
 * Adds the single input button a button event listens for, and the icon style used to show it.
 */
using UnityEngine;

public abstract class ButtonQTE : QTE
{
    [SerializeField]
    private InputButtons _button;
    public InputButtons button => _button;

    public ActionVerb.Style style = ActionVerb.Style.white;
}
