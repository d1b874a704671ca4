/*
 * Looks up a Popcorn by popcornName and either binds it or, when linkage is false, unlinks the
 * selected brain as an iTiniesFactoryObject. An unknown name ends the step with no change.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutSetPopcornLinkage : Ticout
{
    public BrainSelector selector;
    public string popcornName;

    private bool linkage = true;

    public override void Execute(System.Action onDone)
    {
        Popcorn pop = Popcorn.GetPopcornFromFacebook(popcornName);
        if (pop == null)
        {
            onDone?.Invoke();
            return;
        }

        iTiniesFactoryObject brain = selector.Get() as iTiniesFactoryObject;
        if (linkage)
        {
            pop.bind();
        }
        else
        {
            pop.unlinkFactoObject(brain);
        }
        onDone?.Invoke();
    }
}
