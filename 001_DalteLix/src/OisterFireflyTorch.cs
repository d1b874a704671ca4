/*
 * Lights a child 2D light once fireflies have stayed near the torch long enough. Firefly targets
 * are kept in a list as they enter and dropped as they leave; each frame the timer grows by the
 * frame time multiplied by how many are present, and once it passes timeBeforeLightUp the light is
 * shown and isLightUp set.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class OisterFireflyTorch : OisterActor<BrainBase>
{
    [Range(0f, 10f)] public float timeBeforeLightUp = 0f;
    public bool isLightUp = false;
    private Light2D _light;
    private float elapsedTime = 0f;

    protected override void build()
    {
        base.build();
        _light = GetComponentInChildren<Light2D>();
        _light.gameObject.SetActive(false);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        TinyFacebook.sub(this);
    }

    protected override void ActOn(BrainBase brain)
    {

    }

    /// <summary>
    /// Holds only BrainFirefly targets, each at most once, so the count below is the number of
    /// distinct fireflies in range.
    /// </summary>
    System.Collections.Generic.List<BrainBase> brainList = new System.Collections.Generic.List<BrainBase>();
    
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        if(brain as BrainFirefly == null){
            return;
        }

        if (!brainList.Contains(brain))
        {
            brainList.Add(brain);
        }
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);
        brainList.Remove(brain);
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if (brainList.Count > 0)
        {
            // More fireflies light it sooner: with 3 present and timeBeforeLightUp at 6, it lights
            // after about 2 seconds; with none present the timer holds its value.
            elapsedTime += Time.deltaTime * brainList.Count;
            Debug.Log("time " + elapsedTime.ToString() + "nbr lucioles :" + (brainList.Count).ToString());
            if (elapsedTime > timeBeforeLightUp){
                _light.gameObject.SetActive(true);
                isLightUp = true;
            }
        }
    }


}
