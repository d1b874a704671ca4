using UnityEngine;

public interface iReactorAreaTracker
{
    /// <summary>
    /// the exiting area or zopo MUST emit callback when a crossing state has changed
    /// CAUTION Exit can be false:
    ///     On zopo transition, exit area node is activeCrosser=false and is replaced by entering area node active crosser=true
    /// </summary>
    /// <param name="area"></param>
    /// <param name="crosser"></param>
    public void onAreaEnter(OisterAreaTracker area, BrainBase crosser);
    /// <summary>
    /// An exit can come during a portal transition while the crosser is handed to the entering
    /// area, so an exit does not mean the crosser left.
    /// </summary>
    public void onAreaExit(OisterAreaTracker area, BrainBase crosser);
}
public interface iReactorAreaZoposTracker : iReactorAreaTracker
{
    /// <summary>
    /// Portal callbacks are separate from area ones, and implementers receive both sets.
    /// </summary>
    public void onZopoEnter(ZonePortal zopo, BrainBase crosser);
    public void onZopoExit(ZonePortal zopo, BrainBase crosser);
}
