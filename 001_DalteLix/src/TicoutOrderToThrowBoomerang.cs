/*
 * Throws the brain's boomerang toward a target, or to the right when there is none, and logs when
 * a throw is not possible. onDone runs at once either way.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToThrowBoomerang : TicoutOrder
{
    public Transform target;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToThrowBoomerang boomerang = brain.GetCapacityOfType<KappaToThrowBoomerang>();

        if (boomerang != null)
        {
            if (!boomerang.CanThrow())
            {
                Debug.LogWarning($"/? cannot throw boomerang ?");
            }
            else
            {
                Vector2 direction = ComputeDirection(brain);
                boomerang.Throw(direction);
            }
        }

        onDone?.Invoke();
    }

    Vector2 ComputeDirection(BrainBase brain)
    {
        if (target == null)
        {
            return Vector2.right;
        }

        // The aim starts from the visual center, not the brain's origin. For example, a brain at
        // (0,0) with center (0,1) and target (3,5) gives (3,4), which normalizes to (0.6,0.8).
        return ((Vector2)target.position - (brain.position + GetCenterPointOf(brain))).normalized;
    }

    Vector2 GetCenterPointOf(BrainBase brain)
    {
        KappaVisualInfo appearanceKappa = brain.GetConcreteCapacityOfType<KappaVisualInfo>();

        return appearanceKappa?.center ?? Vector2.zero;
    }
}
