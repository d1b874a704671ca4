/*
 * Spawns a fading circle sprite from the "ui/CircleTimer" resource at a world point. Each frame it
 * lowers the sprite's alpha to timer / timerRef and destroys itself when alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleTimer : MonoBehaviour
{
    SpriteRenderer render;

    float timerRef = -1f;
    [ReadOnly]
    public float timer = -1f;

    /// <summary>
    /// With the default time of -1 the timer never counts, so the object stays until feedProgress
    /// is called from outside.
    /// </summary>
    public static CircleTimer call(Vector2 spacePosition, float time = -1f){
        CircleTimer timer = ((GameObject)Instantiate(Resources.Load("ui/CircleTimer"))).GetComponent<CircleTimer>();

        timer.setup(time);
        timer.transform.position = spacePosition;

        return timer;
    }

    private void Awake()
    {
        render = GetComponent<SpriteRenderer>();
    }

    public void setup(float timing){
        timerRef = timing;
        timer = timerRef;
    }

    private void Update()
    {
        if(timer > 0f){
            timer -= Time.deltaTime;

            // With time 2, alpha is 0.5 after one second.
            feedProgress(timer / timerRef);
        }
    }

    public void feedProgress(float progr){
        Color color = render.color;
        color.a = progr;
        render.color = color;

        if(color.a <= 0f){
            Destroy(gameObject);
        }
    }
}
