/// <summary>
/// A factory-candidate brain that reports two flags. It is busy whenever its controller is in any
/// state other than MastaDummyAI. It is in place once BrainPortableManager has marked its
/// IdentitySub. Both flags appear in its debug strings, and it is verbose when its base is or the
/// brain Terbosity section is toggled.
/// </summary>
public class BrainPortable : BrainFactoryCandidate
{

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.brain);
    }

    #region runtime

    public new SignaturePortable signature => (SignaturePortable) base.signature;

    protected override void onEnabled()
    {
        base.onEnabled();
    }

    
 

    public bool IsBusy => !controller.IsAtState<MastaDummyAI>();


    public bool IsInPlace
    {
        get
        {
            if (false == BrainPortableManager.instance.IsPortableInPlace(signature.IdentitySub)) return false;
            return true;
        }
    }

    #endregion


    #region spew
    public override string stringifyOneLiner()
    {
        return base.stringifyOneLiner() + formatFlag(IsInPlace, "IsInPlace");
    }
    
    public override string stringify()
    {
        string s = base.stringify();
        
        if (IsInPlace) s += $"\n> IS IN PLACE";
        
        if (IsBusy) s += $"\n> BUSY@{controller.GetCurrentStateType()}";
        
        return s;
    }

    #endregion
}
