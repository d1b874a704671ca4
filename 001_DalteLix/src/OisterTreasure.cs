/*
 * Discoverable whose subpart UID is uniqSubpartId. On pickup it adds a treasure sound and calls
 * OisterActivityTrigger's interaction evaluation after the base pickup.
 */
using DalteLix.Chronos;

public class OisterTreasure : OisterDiscoverable
{
    public string uniqSubpartId;
    protected override string GetSubpartUID()
    {
        return uniqSubpartId;
    }

    protected override void doPickup()
    {
        base.doPickup();
        FmodWrapper.Wrapper.playGlobalEmitter("pickup_treasure");
        OisterActivityTrigger.eventEvalInteract();
    }
}
