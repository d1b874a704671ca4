/*
 * Looks up an encyclopedia signature by id. It copies the localized name, description and default
 * icon into whichever output variables are bound.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GetEncyclopedicItemByID : FsmStateAction {
    [RequiredField]
    public FsmString id;
    [UIHint(UIHint.Variable)]
    [Header("variable to fill")]
    public FsmString name;
    [UIHint(UIHint.Variable)]
    public FsmString description;
    [UIHint(UIHint.Variable)]
    [ObjectType(typeof(Sprite))]
    public FsmObject icon;
    

    public override void OnEnter() {
        base.OnEnter();
        SignatureEncyclopedia sen = Encyclopedia.Instance.GetSignatureBySub(id.Value);
        // IsNone marks an output that was left unassigned in the editor, so only bound variables
        // are written.
        if (!name.IsNone) {
            name.Value = sen.ui.DisplayNameLocalized;
        }
        if (!description.IsNone) {
            description.Value = sen.ui.DescriptionLocalized;
        }
        if (!icon.IsNone) {
            icon.Value = sen.ui.getDefaultIcon();
        }
        
        Finish();
    }
}
