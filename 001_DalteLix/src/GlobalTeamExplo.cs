/*
 * Bundles the team roster, wheel slot count and travel record into one saved feature. Missing
 * parts are created on load, and reset clears all three. injectJobs replaces the roster from tiny
 * signatures or raw job strings, and stringify reports the computed Jobs list rather than the
 * stored roster.
 */
using fwp.save;
using System;
using UnityEngine;

[Serializable]
public class GlobalTeamExplo : GlobalFeature
{
    [SerializeField] public FeatureVestiaireTeam featureTeam;
    [SerializeField] public FeatureWheelVestiaire featureWheel;
    [SerializeField] public FeatureTraveling featureTraveling;

    public static GlobalTeamExplo Instance
    {
        get => SaveDispatcher.Fetch<GlobalTeamExplo>();
    }

    public override void initMissingData()
    {
        if (featureWheel == null)
        {
            featureWheel = new FeatureWheelVestiaire();
        }
        if (featureTeam == null)
        {
            featureTeam = new FeatureVestiaireTeam();
        }

        if (featureTraveling == null)
        {
            featureTraveling = new FeatureTraveling();

        }
    }

    public override void resetData()
    {
        featureWheel.clear();
        featureTeam.clear();
        featureTraveling.clear();
    }

    public void injectJobs(SignatureTiny[] tinies)
    {
        // Clearing first makes injection a replacement; each tiny's identity sub is appended
        // without a duplicate check.
        featureTeam.clear();
        foreach (SignatureTiny t in tinies)
        {
            featureTeam.add(t.IdentitySub);
        }
    }

    public void injectJobs(string[] jobs)
    {
        // After clear the stored array is empty, so has finds nothing and every incoming job is
        // appended.
        featureTeam.clear();
        featureTeam.add(jobs);
    }

    public override string stringify()
    {
        string msg = String.Empty;
        string[] jobs = this.featureTeam.Jobs;
        if (jobs.Length == 0) msg += "\nempty team";
        else
        {
            msg += " jobs x" + jobs.Length + " : ";
            for (int i = 0; i < jobs.Length; i++)
            {
                if (i > 0) msg += ", ";
                msg += jobs[i];
            }
        }

        if (this.featureWheel != null) msg += "\nwheel slots x " + this.featureWheel.getWheelSlotCount();

        return msg;
    }
}
