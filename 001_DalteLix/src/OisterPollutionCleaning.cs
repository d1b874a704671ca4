/*
 * Switches between a gasoline object and a water object according to a major condition. On
 * materialize, water shows when the condition is satisfied and gasoline shows otherwise. A forced
 * instance validation resets both to the polluted look: gasoline on, water off.
 */
using UnityEngine;

public class OisterPollutionCleaning : TiniesPresence
{

    [SerializeField]
    private DataCondevMajor condev;

    [SerializeField]
    private GameObject gasoline;
    [SerializeField]
    private GameObject water;

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if (force)
        {
            gasoline.gameObject.SetActive(true);
            water.gameObject.SetActive(false);
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        water.gameObject.SetActive(condev.IsSatisfied);
        // Gasoline reads the active flag just set on water, so exactly one of the two is active.
        gasoline.gameObject.SetActive(!water.gameObject.activeSelf);
    }
}
