/// <summary>
/// Entering it at once switches the circus to AllBehindTheLeaderFormation.
/// </summary>
public class DefaultFormation : Formation
{
    public override void OnEnter()
    {
        base.OnEnter();
        circus.SetFormation<AllBehindTheLeaderFormation>();
    }
}
