/*
 * Turns the umbrella's blown-inside-out animation on or off. When turning it on, the order can
 * first open the umbrella. Brains without the umbrella capacity are skipped.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToSetActiveUmbrellaBlewAnimation : TicoutOrder
{
    public bool value;

    /// <summary>
    /// This field shows in the inspector only while value is true.
    /// </summary>
    [VisibleWhenBool(nameof(value), true)]
    public bool forceUmbrellaOpening = false;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToUseUmbrella _umbrellaKappa = brain.GetCapacityOfType<KappaToUseUmbrella>();

        if(value)
        {
            if(forceUmbrellaOpening) _umbrellaKappa?.DeployUmbrella();

            _umbrellaKappa?.BlewUmbrellaInsideOut();
        }
        else
        {
            _umbrellaKappa?.MakeUmbrellaGoBackToNormal();
        }

        onDone?.Invoke();
    }
}
