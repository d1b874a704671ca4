/*
 * Swings between -boundary and +boundary over time, scaled by adjustable speed and amplitude
 * factors.
 */
using UnityEngine;

[System.Serializable]
public struct PingPongValue
{
    private float origin;
    private float boundary;
    private float speed;
    private float speedFactor;
    private float valueFactor;

    public PingPongValue( float boundary, float speed )
    {
        // A random phase keeps separate instances from swinging in step.
        origin = Random.value;
        this.boundary = boundary;
        this.speed = speed;

        speedFactor = 1f;
        valueFactor = 1f;
    }

    public void SetSpeedFactor( float factor )
    {
        speedFactor = factor;
    }

    public void SetValueFactor(float factor)
    {
        valueFactor = factor;
    }

    public float GetValue()
    {
        // With boundary 2, speed 0.5 and both factors at 1, the PingPong input rises 0.5 per
        // second, so the value runs from -2 to 2 in 2 seconds and back. A default struct has zero
        // factors and returns 0.
        return Mathf.Lerp( -boundary * valueFactor, boundary * valueFactor, Mathf.PingPong( origin + Time.time * speed * speedFactor, 1f ) );
    }
}
