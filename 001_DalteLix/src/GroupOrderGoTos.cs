/*
 * Sends each member of the selected tiny's circus group to a matching position and finishes when
 * every ordered member reports arrival. Member i goes to position i. Members without a position
 * receive no order.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GroupOrderGoTos : FsmStateAction {
    [UIHint(UIHint.Variable)]
    public Transform[] positions;
    
    /// <summary>
    /// Counts arrivals so far; it is reset on each entry and compared with expectedArrivals.
    /// </summary>
    private int atDestinationCount;
    private int expectedArrivals;

    public override void OnEnter() {
        base.OnEnter();

        atDestinationCount = 0;
        ISelectable selection = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        // With an empty selection this returns without Finish, so the action keeps running.
        if (selection == null) {
            Debug.LogWarning("asking for BrainCritterTiny selection : but selection is empty");
            return;
        }
        
        var circusMembers = (selection as BrainCritterTiny).GetConcreteCapacityOfType<KappaCircusProxy>().GetMembers();
        
        Debug.Log( $"x{positions.Length} goto available for x{circusMembers.Count} circus members");

        // Example: 3 positions and 5 members give 3 orders and 3 expected arrivals. With zero
        // members or zero positions no callback would ever come, so the action finishes here.
        expectedArrivals = Mathf.Min(positions.Length, circusMembers.Count);
        if (expectedArrivals == 0) {
            Finish();
            return;
        }

        for (int i = 0; i < circusMembers.Count; i++)
        {
            if (i < positions.Length) {
                TicoutOrderToGoTo order = new TicoutOrderToGoTo();
                order.brainToOrder = new BrainSelector(){selector = BrainSelector.SelectorType.ByReference, reference = circusMembers[i].brain};
                order.destination = positions[i];
                Debug.Log($"{circusMembers[i].brain} is going to {positions[i]}", circusMembers[i].brain);
                order.Execute(OnTinyReachedDestination);
            }
        }
    }
    

    /// <summary>
    /// Finish needs as many arrivals as orders given, the smaller of positions and members.
    /// </summary>
    private void OnTinyReachedDestination() {
        atDestinationCount++;
        if (atDestinationCount >= expectedArrivals) {
            Finish();
        }
    }
}
