/*
 * Scene object that exposes its serialized relative bounds and its transform through IBoundsOwner,
 * and draws those bounds with BoundsUtil when selected.
 */
using System;
using UnityEngine;

[Serializable]
public class NonBuildingArea:TiniesObject, IBoundsOwner
{
    public Bounds relativeBounds;

    public Bounds GetRelativeBounds()
    {
        return relativeBounds;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    protected override void drawGizSelec()
    {
        base.drawGizSelec();
        BoundsUtil.DrawGizSelec(this);
    }
}
