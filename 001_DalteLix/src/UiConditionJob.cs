/*
 * Shows the icon for a job name on the sprite renderer.
 */
using UnityEngine;

public class UiConditionJob : TinyObjectUiWorld
{
    public Sprite[] jobs;

    public void feed(string job)
    {
        if (job.Length <= 0) { render.sprite = null; return; }
        render.sprite = getMatchingSprite(job);
    }

    private Sprite getMatchingSprite(string job)
    {
        foreach (var res in jobs)
        {
            // The first sprite whose lowercased name contains job wins; job itself is not
            // lowercased, and no match clears the sprite.
            if (res.name.ToLower().Contains(job))
            {
                return res;
            }
        }
        return null;
    }
}
