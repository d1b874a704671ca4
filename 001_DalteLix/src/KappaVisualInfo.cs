/*
 * Exposes visual anchor points for the brain: inspector offsets and pivots, plus hand and head
 * pivots. The hand and head pivots are found lazily by path under the visual root. The visual root
 * is the first child of the appearance pivot whose name contains a pattern. Facing direction comes
 * from the sign of that pivot's x scale.
 */
using UnityEngine;

public class KappaVisualInfo : KappaInfoProvider
{
    [SerializeField] Vector2 _center;
    [SerializeField] Vector2 _top;
    
    public Vector2 center => _center;
    public Vector2 top => _top;
    [SerializeField] string visualRootNamePattern;
    [SerializeField] string handPivotPath;
    [SerializeField] string headPivotPath;

    Transform _handPivot;
    Transform _headPivot;
    [SerializeField] Transform _fireflyPivot;
    [SerializeField] Transform uiPivotEmotion;
    [SerializeField] Transform uiPivotAction;

    public Transform handPivot
    {
        get
        {
            // The "is null" test skips Unity's overloaded null check, so a destroyed cached
            // transform is not looked up again. A failed Find leaves null and is retried on the
            // next access.
            if(_handPivot is null)
            {
                _handPivot = GetVisualRoot().Find(handPivotPath);
            }

            return _handPivot;
        }
    }

    public Transform headPivot
    {
        get
        {
            if(_headPivot is null)
            {
                _headPivot = GetVisualRoot().Find(headPivotPath);
            }

            return _headPivot;
        }
    }

    public Transform GetVisualRoot()
    {
        foreach (Transform child in brain.Appearance.pivotSymbol)
        {
            if (child.name.Contains(visualRootNamePattern))
            {
                return child;
            }
        }

        return null;
    }

    public Transform fireflyPivot => _fireflyPivot;

    public Transform GetPhylaPivot()
    {
        return uiPivotAction;
    }
    
    public Transform GetPhyla(PhylaType pt)
    {
        // Every value other than actions, including any added later, maps to the emotion pivot.
        return pt switch
        {
            PhylaType.actions => uiPivotAction,
            _ => uiPivotEmotion
        };
    }
    
    public int GetFacingDirection()
    {
        // Mathf.Sign returns 1 for zero, so a zero x scale reads as 1.
        return (int) Mathf.Sign(brain.Appearance.pivotSymbol.localScale.x);
    }
}
