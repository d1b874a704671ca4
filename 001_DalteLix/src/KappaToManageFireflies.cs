/*
 * In EarlyInit it creates a swarm from prefabEssaim and links the swarm's lucolier to this brain.
 * The cast gives null if the brain is not a BrainCritterTiny. When PAD_WEST arrives with a false
 * status, controllable selection passes to the swarm and true is returned.
 */
using UnityEngine;

[System.Obsolete]
public class KappaToManageFireflies : KappaBase, ISelectableButton
{
    public float swarmSpeed = 5.0f;
    public GameObject prefabEssaim;

    public GameObject fireflyPrefab;
    private BrainSwarm essaim;
    public bool isFirefliesSwarm;

    public override void EarlyInit()
    {
        base.EarlyInit();
        var essaimObject = GameObject.Instantiate(prefabEssaim);
        essaim = essaimObject.GetComponent<BrainSwarm>();
        essaim.lucolier = brain as BrainCritterTiny;
    }

    public bool onButton(InputButtons type, bool status)
    {
        if (type == InputButtons.PAD_WEST && !status)
        {
            Debug.Log("WEST:swarm");
            TinySelector.instance.setControllableSelection(essaim);
            return true;
        }
        return false;
    }
}
