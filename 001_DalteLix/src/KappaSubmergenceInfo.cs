/*
 * Tracks fluid contact for the brain. A flag marks unbounded fluid, a counter tracks nested
 * bounded fluids, and a list holds known surface heights. Depth is the chosen surface height minus
 * the brain's y. The submergence ratio maps that depth from 0 to 2.5 units onto 0 to 1. The
 * at-surface, in-fluid and immersed checks are thresholds on that ratio, and each also requires
 * contact with some fluid.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaSubmergenceInfo : KappaInfoProvider
{
    bool inFluid = false;
    /// <summary>
    /// This is a counter so overlapping bounded volumes can each enter and exit. Contact from them
    /// ends only when all have been left.
    /// </summary>
    int inBoundedFluid = 0;
    List<float> surfaces = new List<float>(3);

    public override void dematerialize()
    {
        base.dematerialize();
        Clear();
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        Clear();
    }

    public void Clear()
    {
        inFluid = false;
        inBoundedFluid = 0;
        surfaces.Clear();
    }

    public void EnterFluid()
    {
        inFluid = true;
    }

    public void ExitFluid()
    {
        inFluid = false;
    }

    public void EnterBoundedFluid()
    {
        inBoundedFluid += 1;
    }

    public void ExitBoundedFluid()
    {
        inBoundedFluid -= 1;
    }

    public void AddSurface(float fluidSurfacePosition)
    {
        surfaces.Add(fluidSurfacePosition);
    }

    public void RemoveSurface(float fluidSurfacePosition)
    {
        // List.Remove deletes only the first equal value, so a height added twice needs two
        // removals.
        surfaces.Remove(fluidSurfacePosition);
    }

    public bool IsAtSurface()
    {
        // A ratio of 0.5 or less means a depth of at most 1.25 units. For example, 1 unit below
        // the surface gives 0.4. A brain above the surface gives 0 and also counts.
        return IsTouchingFluid() && GetSubmergenceRatio() <= 0.5f;
    }

    public bool IsImmersed()
    {
        // InverseLerp clamps, so a ratio of exactly 1 is reached at any depth of 2.5 or more.
        return IsTouchingFluid() && GetSubmergenceRatio() == 1f;
    }

    public bool IsInFluid()
    {
        return IsTouchingFluid() && GetSubmergenceRatio() >= 0.3f;
    }

    public bool IsTouchingFluid()
    {
        return inFluid || inBoundedFluid > 0;
    }

    public float GetSubmergenceRatio()
    {
        // Examples: depth 1 gives 0.4, depth 5 is clamped to 1, and a negative depth gives 0.
        return Mathf.InverseLerp(0, 2.5f, GetDepth());
    }

    public float GetDepth()
    {
        return GetCurrentSurface() - brain.transform.position.y;
    }

    public float GetSurfacePosition()
    {
        return GetCurrentSurface();
    }

    float GetCurrentSurface()
    {
        // When touching both kinds at once, the surface is float.MaxValue. The depth is then huge
        // and the ratio 1, so the brain reads as fully immersed.
        if (inFluid && inBoundedFluid > 0)
        {
            return float.MaxValue;
        }

        if (inBoundedFluid > 0)
        {
            // Inside bounded fluid the highest surface wins. SelectHighestSurface starts from
            // surfaces[0], so this needs at least one surface in the list.
            return SelectHighestSurface();
        }
        else
        {
            // Otherwise the lowest surface above the brain is used. For example, surfaces 3 and 7
            // with the brain at y 5 gives 7. With no surface above, or when touching no fluid, it
            // gives float.MaxValue.
            return SelectLowestAboveSurface();
        }
    }

    private float SelectHighestSurface()
    {
        float selected = surfaces[0];
        foreach (var surface in surfaces)
        {
            if (surface > selected)
            {
                selected = surface;
            }
        }

        return selected;
    }

    private float SelectLowestAboveSurface()
    {
        float selected = float.MaxValue;
        foreach (var surface in surfaces)
        {
            if (surface < selected && surface > brain.position.y)
            {
                selected = surface;
            }
        }

        return selected;
    }

    public override string stringifyOneLiner()
    {
        string ret = base.stringifyOneLiner();
        ret += "    inFluid?" + this.IsTouchingFluid();
        ret += "    surface?" + GetCurrentSurface() + " x" + surfaces.Count;
        return ret;
    }

    public override string stringify()
    {
        string ret = base.stringify();
        ret += "\n in fluid ? " + this.IsTouchingFluid();
        if (this.IsTouchingFluid())
        {
            var dest = brain.position;
            dest.y = GetCurrentSurface();
            // Besides building text, this draws a blue debug line from the brain up to the current
            // surface.
            Debug.DrawLine(brain.position, dest, Color.blue);
        }

        ret += "\n curr fluid height ? " + this.GetCurrentSurface();
        ret += "\n fluids heights x" + this.surfaces.Count;
        return ret;
    }
}
