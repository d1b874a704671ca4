/*
 * Visual-only condition: it draws a framed tiny icon and the identity's icon, but its check always
 * returns false, so it is never met.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class TicondDisplayJob : TicondVisual {
    [TinyStringPicker(TinyStringPicker.RequestType.Identity)] public string identity;

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("tiny").AddIcon(Path.GetFileName(identity)).Get();
    }

    protected override bool Satisfied() {
        return false;
    }
}
