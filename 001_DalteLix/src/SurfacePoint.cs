/*
 * Holds one water-surface sample with a fixed x and rest height, which moves only vertically as a
 * damped spring, one step per WaveSpringUpdate call.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class SurfacePoint
{
    public float velocity;
    public float originX;
    public float currentY;
    public float originY;
    public bool collided;

    public SurfacePoint(float posX, float y)
    {
        originX = posX;
        currentY = originY = y;
    }

    public void WaveSpringUpdate(float stiff, float damp)
    {
        // With a stiffness of 0.1, no damping term, currentY 1 and originY 0, velocity becomes
        // -0.1 and currentY becomes 0.9.
        velocity += -stiff * (currentY - originY) - damp * velocity;
        currentY += velocity;
    }

    public Vector3 PositionWorld()
    {
        // The point is already in world space, with z at 0.
        return new Vector3(originX, currentY);
    }

    public Vector2 PositionLocal(Transform t)
    {
        return PositionWorld() - t.position;
    }

    public void AddVelocity(float v)
    {
        velocity += v;
    }

    public float DifferenceY()
    {
        return Mathf.Abs(currentY - originY);
    }

    public bool IsImmobile()
    {
        // A point counts as at rest within 0.05 of its origin and below a speed of 0.01.
        return DifferenceY() < 0.05f && Mathf.Abs(velocity) < 0.01f;
    }
    
    public void Reset()
    {
        currentY = originY;
        velocity = 0;
    }
}
