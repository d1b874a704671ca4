/*
 * Opens or closes the brain's umbrella depending on value. Without the umbrella capacity nothing
 * changes, and onDone runs at once in every case.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToSetUmbrellaActive : TicoutOrder
{
    public bool value;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToUseUmbrella umbrellaKappa = brain.GetConcreteCapacityOfType<KappaToUseUmbrella>();
        if (umbrellaKappa != null)
        {
            if(value)
            {
                umbrellaKappa.DeployUmbrella();
            }
            else
            {
                umbrellaKappa.CloseUmbrella();
            }
        }

        onDone?.Invoke();
    }
}
