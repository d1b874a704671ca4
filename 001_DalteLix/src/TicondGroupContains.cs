/*
 * Condition met when the group of the selected brain has a tiny member whose signature matches the
 * picked job identity; its visual shows a framed tiny icon and the identity's icon.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TicondGroupContains : TicondVisual
{
    public BrainSelector groupOf;
    [TinyStringPicker(TinyStringPicker.RequestType.Identity)] public string identity;

    protected override bool Satisfied()
    {
        var brain = groupOf.Get();
        if (brain == null)
        {
            return false;
        }
        // The null-conditional yields null when the brain has no circus proxy capacity, so a brain
        // without a group fails the same way a missing brain does.
        var group = brain.GetConcreteCapacityOfType<KappaCircusProxy>()?.GetMembers();

        if (group == null)
        {
            return false;
        }

        foreach (var member in group) {
            // Members whose brain is not a tiny brain are skipped.
            var btiny = member.brain as BrainCritterTiny;
            if (btiny != null && btiny.signature.isJob(identity))
            {
                return true;
            }
        }

        return false;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("tiny").AddIcon(Path.GetFileName(identity)).Get();
    }
}
