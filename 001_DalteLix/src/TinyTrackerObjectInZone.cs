using UnityEngine;

/// <summary>
/// Keeps objectToUpdatePos on the nearest point of a closed polygon, measured from the currently
/// selected Tiny.
/// </summary>
public class TinyTrackerObjectInZone : TiniesMiomeObject
{
    public Transform objectToUpdatePos;
    public Vector3[] pointsPositions;
    private Transform targetObject;

    protected override void setupLate()
    {
        base.setupLate();
        TinySelector.instance.onSelectionChanged += OnTinySelectorChanged;
        // The target is set only by selection events, so the Tiny selected before this
        // subscription is not tracked until the selection changes.
        optInDelay(5);
    }

    /// <summary>
    /// Needs at least four children and at least four points; with fewer of either, GetChild or the
    /// array index throws.
    /// </summary>
    public void setupPointsChildren()
    {
        for (int i = 0; i < 4; i++)
        {
            this.transform.GetChild(i).position = pointsPositions[i];
        }
    }
    void Update()
    {
        // At least two points are needed to form a segment. With exactly two, the pair is checked
        // as two identical edges.
        if (targetObject != null && pointsPositions != null && pointsPositions.Length >= 2)
        {
            // Récupère position du target
            Vector2 targetPosition = targetObject.position;

            // Trouve le point de la forme le plus proche
            Vector2 closestPoint = GetClosestPointOnShape(targetPosition);

            // Place l'objet à suivre sur le point trouvé
            objectToUpdatePos.position = closestPoint;
        }
    }

    // Fonction pour obtenir le point de la forme le plus proche d'un point du monde
    private Vector2 GetClosestPointOnShape(Vector2 point)
    {
        // Initialise variables
        Vector2 closestPoint = Vector2.zero;
        float closestDistance = float.MaxValue;

        // Boucle sur les segments de la forme
        for (int i = 0; i < pointsPositions.Length; i++)
        {
            Vector2 p1 = pointsPositions[i];
            // The modulo joins the last point back to the first, so the shape is always treated as
            // closed.
            Vector2 p2 = pointsPositions[(i + 1) % pointsPositions.Length];

            // Trouve le point le plus proche sur chaque segment 
            Vector2 closesPointOnLine = GetClosestPointOnLine(p1, p2, point);

            // Calcule distance entre le point et le segment
            float distance = Vector2.Distance(point, closesPointOnLine);

            // Garde le plus proche
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestPoint = closesPointOnLine;
            }
        }

        return closestPoint;
    }

    // Fonction pour obtenir le point le plus proche sur une droite à partir de deux points
    private Vector2 GetClosestPointOnLine(Vector2 a, Vector2 b, Vector2 point)
    {
        Vector2 direction = b - a;
        // If two consecutive points are equal, the direction is zero and t is 0/0, which is NaN.
        float t = Vector2.Dot(point - a, direction) / Vector2.Dot(direction, direction);
        // Clamping keeps the result on the segment. For example, a = (0,0), b = (2,0) and point
        // (5,1) give t = 2.5, clamped to 1, which returns (2,0).
        t = Mathf.Clamp01(t);
        return a + t * direction;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if (TinySelector.instance != null)
        {
            TinySelector.instance.onSelectionChanged -= OnTinySelectorChanged;
        }
    }

    /// <summary>
    /// Other kinds of selection leave the current target unchanged.
    /// </summary>
    private void OnTinySelectorChanged(ISelectable selection)
    {
        if (selection is BrainCritterTiny tiny)
        {
            targetObject = tiny.transform;
        }
    }
}
