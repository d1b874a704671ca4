/*
 * Composite that builds the ordered steps preparing a cinematic. Brains listed in brainsTakingPart
 * are handled apart from the rest of the team. The team is resurrected and regrouped at a screen
 * border, and the selected brain is brought into the camera view. CreateTicouts only adds steps to
 * the container, and TakesPartInCinematic decides, per team brain, which extra steps that brain
 * gets.
 */
using System.Collections.Generic;
using UnityEngine;
using DalteLix.Tico;
using DalteLix.Singleton;

[System.Serializable]
public class TicoutStartCinematic : TicoutComposite 
{
    public BrainSelector[] brainsTakingPart;

    [Header("Regoup")]
    public TicoutRegroupScatteredToScreenBorder.Side side;
    public bool overrideHeight;
    [VisibleWhenBool("overrideHeight", true)]
    [Range(0f, 1f)]
    public float height;

    protected override void CreateTicouts(List<Ticout> container) {
        container.Add(new TicoutFilterSelection() { brainsToExclude = brainsTakingPart });
        container.Add(new TicoutOrderToChangeFormation() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.Selected }, formation = TicoutOrderToChangeFormation.Formation.Follow });
        foreach (BrainBase brain in TinyTeam.instance)
        {
            // Each team brain gets a resurrect order at its own current position, captured when
            // the list is built, not when the step runs.
            container.Add(new TicoutOrderToResurrect() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = brain }, position = brain.position });
        }
        container.Add(new TicoutRegroupScatteredToScreenBorder() { side = side, overrideHeight = overrideHeight, height = height });
        foreach (BrainBase brain in TinyTeam.instance)
        {
            if (TakesPartInCinematic(brain))
            {
                // Participants become unrecruitable, and every other team brain is capped at Walk
                // pace. TicoutStopCinematic later relies on that Walk cap to tell the two groups
                // apart.
                container.Add(new TicoutSetTinyRecruitable() { tiny = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = brain }, value = false });
            }
        }
        foreach (BrainBase brain in TinyTeam.instance)
        {
            if (!TakesPartInCinematic(brain))
            {
                container.Add(new TicoutOrderToAdjustMovementPace() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = brain }, highestReachablePace = MovementPace.Walk });
            }
        }
        container.Add(new TicoutOrderToRecruit() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.Selected }, callReach = 300f, silently = true });
        container.Add(new TicoutSetSelectionWheelActive() { value = false });
        container.Add(new TicoutOrderToGoInCameraViewport() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.Selected }, waitForCameraToBecomeImmobile = true });
    }

    /// <summary>
    /// Array.Find returns the first selector whose Get() equals brain, or null if none does. It
    /// needs a non-null array, and Get() is called again on every check.
    /// </summary>
    private bool TakesPartInCinematic(BrainBase brain)
    {
        return System.Array.Find(brainsTakingPart, (BrainSelector selector) => { return selector.Get() == brain; }) != null;
    }

    protected override bool BypassChildrenDoneEvent() {
        return true;
    }
}
