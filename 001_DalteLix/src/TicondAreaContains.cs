/*
 * Area condition met when the tracked area contains the picked identity; its visual shows a frame,
 * a tiny icon and an icon named after the identity's last path segment.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TicondAreaContains : TicondArea
{
    [TinyStringPicker(TinyStringPicker.RequestType.Identity)] public string identity;

    protected override bool Satisfied(OisterAreaTinyTracker area)
    {
        return area.Contains(identity);
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("tiny").AddIcon(Path.GetFileName(identity)).Get();


    }
}
