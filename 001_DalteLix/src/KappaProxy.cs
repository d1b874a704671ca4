/// <summary>
/// Concrete kappa with no behaviour beyond KappaBase.
/// </summary>
public class KappaProxy : KappaBase
{
}
