/*
 * Launches the brain upward out of a circus formation and fans the ejecting members out to the
 * sides. Eject clears vertical velocity, adds an upward impulse scaled by the ejector count, and
 * quits the circus. It then starts two fire-and-forget tasks. Propulse kicks each ejector sideways
 * 80 ms apart. HandleAnimation keeps the rocketing flag on while the brain rises. Freezing cancels
 * HandleAnimation through the shared cancellation source.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Newton;
using UnityEngine;
using VisualInfo = KappaVisualInfo;
public class KappaToEject : KappaAction
{
    private KappaRigidbody2DProxy rigidBody;
    private KappaCircusProxy circus;
    private DataFormations parameters;
    private CancellationTokenSource cts;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        circus = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
    }

    protected override void onFreeze(bool freezed)
    {
        base.onFreeze(freezed);
        if(freezed)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }

    public void Eject(float impulsionFactor, BrainBase[] ejectors)
    {
        rigidBody.ResetVerticalVelocityDirectAffectationPrevention();
        rigidBody.SetVerticalVelocity(0);
        rigidBody.AddImpulse(Vector2.up * ComputeStrength(impulsionFactor, ejectors.Length));
        
        circus.Quit();

        Propulse(ejectors, ejectors.Length).Forget();
        
        HandleAnimation().Forget();
    }

    private float ComputeStrength(float factor, int ejectorsCount)
    {
        // The strength grows linearly with the ejector count; with fixedStrength 10,
        // additionnalStrengthByTinies 2, 3 ejectors and factor 1.5, it is 10 + 2*3*1.5 = 19.
        return parameters.fixedStrength + parameters.additionnalStrengthByTinies * ejectorsCount * factor;
    }

    private async UniTaskVoid Propulse(IEnumerable<BrainBase> members, int membersCount)
    {
        // Gravity is switched off for every member first, so members waiting their turn don't
        // fall; PropulseMember turns it back on one at a time.
        DeactivateGravityOf(members);
        int direction = 1;
        // Impulses alternate sign and shrink by 2 each time; with 3 members they are +4, -2, then
        // 0.
        float horizontalImpulse = (membersCount - 1) * 2;
        foreach (var b in members)
        {
            PropulseMember(b, horizontalImpulse * direction);
            direction *= -1;
            horizontalImpulse -= 2;
       
            await UniTask.Delay(80);
        }
    }

    private void DeactivateGravityOf(IEnumerable<BrainBase> members)
    {
        foreach (var b in members)
            b.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().SetGravityActive(false);
    }

    private void PropulseMember(BrainBase brain, float horizontalImpulse)
    {
        var rb = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        rb.SetVerticalVelocity(0);
        rb.SetGravityActive(true);
        // Every member gets the same upward component of 30; only the horizontal part varies.
        rb.AddImpulse(new Vector2(horizontalImpulse, 30));
    }

    private async UniTaskVoid HandleAnimation()
    {
        // Cancelling an earlier run means only the latest ejection drives the animation flags.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        
        Appearance?.SetBool("flying", true);
        Appearance?.SetBool("rocketing", true);
        
        // One frame passes before the velocity check, since Eject zeroed vertical velocity just
        // before the impulse and a y of 0 would satisfy the wait immediately.
        await UniTask.DelayFrame(1, cancellationToken: cts.Token);
        // Ends once the brain stops rising, that is, when y velocity is zero or below.
        await UniTask.WaitUntil(() => rigidBody.GetVelocity().y <= 0, cancellationToken: cts.Token);
        
        Appearance?.SetBool("rocketing", false);
        
        cts = null;
    }
}
