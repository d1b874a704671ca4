/*
 * PlayMaker action that sets the FMOD global parameter named after the chosen special moment to a
 * constant, then finishes in the same frame. The none moment finishes without setting anything.
 */
using HutongGames.PlayMaker;

[ActionCategory( "FMOD" )]
[Tooltip( "Sets Fmod Global Parameter from a constant Value" )]
public class FSMFMODParameterFloat : FsmStateAction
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

        FmodWrapper.Wrapper.SetGlobalParameter( parameterName, parameterValue );
        Finish();
    }

    public SdStatics.SpecialMoment specialMoment;
    public float parameterValue;
}
