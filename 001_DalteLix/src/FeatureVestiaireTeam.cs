/*
 * Holds the saved team as an array of job identity strings, and separately offers a computed Jobs
 * list built from live game state. recordTeam copies the current team's jobs in, and each add
 * rebuilds the array through a List. Jobs ignores the stored array: it gathers unlocked powers,
 * then encyclopedia-known adventurer tags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class FeatureVestiaireTeam
{
    [System.Serializable]
    public struct TeamPreset
    {
        [TinyStringPickerAttribute]
        public string[] tiniesUids;

        /// <summary>
        /// Null and empty arrays both count as no team.
        /// </summary>
        public bool HasTeam { get => (tiniesUids != null && tiniesUids.Length > 0); }
    }

    [UnityEngine.SerializeField]  TeamPreset team;

    public string[] jobsVestiaire{ get => team.tiniesUids; }



    public string[] Jobs {
        get
        {
            List<string> unlockedTag = new List<string>();

            // One identity object is reused for every lookup; only sub changes per tag.
            TinyIdentity identity = new TinyIdentity() { meta = MetaType.tiny };

            foreach (var val in GameplayFeatureExtensions.powers)
            {
                if (GlobalGameplayFeatures.Instance.featsJobs.isUnlock(val))
                {
                    unlockedTag.Add(val.ToTinyIdentity());
                }
            }
            foreach (string tag in StaticSignatures.teamAdventurers)
            {
                identity.sub = tag;
                if (Encyclopedia.Instance.Contains(identity))
                {
                    unlockedTag.Add(tag);
                }
            }
            while (unlockedTag.Count > 5) unlockedTag.RemoveAt(unlockedTag.Count - 1);

            if (unlockedTag.Count > 0) return unlockedTag.ToArray(); else return new string[0];
        }
    }


    public void clear()
    {
        team.tiniesUids = new string[0];
    }

    public void recordTeam()
    {
        string[] jobs = DalteLix.Singleton.Singleton<TinyTeam>.instance.getJobs();
        team.tiniesUids = jobs;
    }
    public void add(string job)
    {
        List<string> jobs = new List<string>();
        if (this.team.tiniesUids != null)
        {
            jobs.AddRange(this.team.tiniesUids);
        }
        jobs.Add(job);
        this.team.tiniesUids = jobs.ToArray();
    }
    public void add(string[] jobs)
    {
        List<string> jobsList = new List<string>();
        if (this.team.tiniesUids != null)
        {
            jobsList.AddRange(this.team.tiniesUids);
        }

        foreach (string job in jobs)
        {
            // The null test must come first because has iterates tiniesUids and would throw on
            // null.
            if (this.team.tiniesUids == null || !has(job))
            {
                jobsList.Add(job);
            }
        }

        this.team.tiniesUids = jobsList.ToArray();
    }

    public bool has(string job)
    {
        foreach (string cmp in team.tiniesUids)
        {
            if (cmp == job)
                return true;
        }
        return false;
    }
}
