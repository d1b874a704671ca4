/*
 * Moves one firefly toward a target in two layers. A hidden intermediate point chases the target
 * at a speed that ramps up to maxSpeed, and the visible position circles around that point on an
 * ellipse. The random time offset keeps several fireflies from bobbing in step.
 */
using UnityEngine;

public class FireflyBehaviour : TiniesObjectUpdate
{
    public Transform target;
    float currentSpeed = 0;
    [Range(1f, 5f)] public float verticalSpeed;
    [Range(1f, 5f)] public float horizontalSpeed;
    [Range(0f, 1f)] public float verticalAmplitude;
    [Range(0f, 1f)] public float horizontalAmplitude;
    private float timeOffset;

    public float maxSpeed = 2f;
    public float accelarationRate = 4f;

    private Vector3 intermediatePoint;

    protected override void setupInternal()
    {
        base.setupInternal();

        // Starting the point on the target avoids a first chase from the world origin.
        intermediatePoint = target.position;

        timeOffset = Random.Range(0f, 100f);
    }

    private void updateIntermediatePoint()
    {
        intermediatePoint = Vector2.MoveTowards(intermediatePoint, target.position, currentSpeed * Time.deltaTime);
        // Speed drops to zero on arrival, so a later target move starts the chase again from rest.
        if (Vector2.Distance(intermediatePoint, target.position) == 0)
        {
            currentSpeed = 0;
        }
        Debug.DrawLine(intermediatePoint, target.position);
    }


    void updateOscillation()
    {
        float newY = intermediatePoint.y + verticalAmplitude * Mathf.Sin(verticalSpeed * (Time.time + timeOffset));
        float newX = intermediatePoint.x + horizontalAmplitude * Mathf.Cos(horizontalSpeed * (Time.time + timeOffset));
        transform.position = new Vector2(newX, newY);
    }

    protected override void update()
    {
        base.update();
        if (currentSpeed < maxSpeed)
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, maxSpeed, accelarationRate * Time.deltaTime);
        }
        // The oscillation reads the point before it moves this frame, so the shown position lags
        // one step behind.
        updateOscillation();
        updateIntermediatePoint();

    }
    protected override void drawGiz()
    {
        base.drawGiz();
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, intermediatePoint);
    }
}
