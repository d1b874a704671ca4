using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Sends each circus member of the selected group to the position with the same index.
/// </summary>
public class GroupOrderGoTos : FsmStateAction {
    [UIHint(UIHint.Variable)]
    public Transform[] positions;
    
    private int atDestinationCount;

    public override void OnEnter() {
        base.OnEnter();

        atDestinationCount = 0;
        ISelectable selection = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        if (selection == null) {
            Debug.LogWarning("asking for BrainCritterTiny selection : but selection is empty");
            return;
        }
        
        var circusMembers = (selection as BrainCritterTiny).GetConcreteCapacityOfType<KappaCircusProxy>().GetMembers();
        
        Debug.Log( $"x{positions.Length} goto available for x{circusMembers.Count} circus members");

        for (int i = 0; i < circusMembers.Count; i++)
        {
            // Members beyond the positions get no order; positions beyond the members go unused.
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
    /// Finish needs as many arrivals as positions. With more positions than members the count never
    /// reaches it and the state stays.
    /// </summary>
    private void OnTinyReachedDestination() {
        atDestinationCount++;
        if (atDestinationCount >= positions.Length) {
            Finish();
        }
    }
}
