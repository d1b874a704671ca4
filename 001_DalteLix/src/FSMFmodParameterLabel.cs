/*
 * PlayMaker action that sets the FMOD global parameter named after the chosen special moment to a
 * label string, then finishes at once. The none moment finishes without setting anything.
 */
using HutongGames.PlayMaker;

[ActionCategory( "FMOD" )]
[Tooltip( "Sets Fmod Global Parameter from a string Value" )]
public class FSMFMODParameterLabel : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        if( specialMoment == SdStatics.SpecialMoment.none )
        {
            Finish();
            return;
        }

        // just a shortcut, I'm too lazy to write tons of params copies
        string parameterName = specialMoment.ToString();

        FmodWrapper.Wrapper.SetGlobalParameterLabel( parameterName, parameterLabel );
        Finish();
    }

    public SdStatics.SpecialMoment specialMoment;
    public string parameterLabel = "";
}
