/*
 * Switches the virtual camera for a given brain by reusing one TicoutOrderToSwitchVCam, built on
 * the first Execute with the current vcamNameHash. Each call points its by-reference selector at
 * the brain it is given. Later changes to vcamNameHash are not picked up.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class SwitchVCamBrainCommand : BrainCommand
{
    [SerializeField]
    private string vcamName;
    [HashOf(nameof(vcamName))]
    public int vcamNameHash;

    private TicoutOrderToSwitchVCam ticout;
    
    public override void Execute(BrainBase brain)
    {
        if(ticout == null)
        {
            ticout = new TicoutOrderToSwitchVCam()
            {
                brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference },
                vcamNameHash = vcamNameHash
            };
        }
        
        ticout.brainToOrder.reference = brain;
        ticout.Execute();
    }
}
