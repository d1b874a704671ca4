/*
 * Shows the "revive" hint card the first time a team member dies. It then sets tuto_death in
 * GlobalGameplayFeatures and marks the save as dirty, so the hint is not shown again. If the flag
 * is already set at setup, it never subscribes.
 */
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class ResurrectionTutorialDisplayer : TiniesObject
{
    private bool AlreadyDisplayed
    {
        get
        {
            // Without a GlobalGameplayFeatures instance, the tutorial counts as not yet displayed.
            if(GlobalGameplayFeatures.Instance == null) {
                UnityEngine.Debug.Log("no save ?");
                return false;
            }
            return GlobalGameplayFeatures.Instance.tuto_death;
        }
    }



    protected override void setupDelayed()
    {
        base.setupDelayed();

        if (!AlreadyDisplayed)
        {
            MessageBroker.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MessageBroker.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
    }

    private void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        // The cast gives null for brains that are not team tinies, so only deaths inside the team
        // move on.
        if (!Singleton<TinyTeam>.instance.Contains(msg.data.deadBrain as BrainCritterTiny))
        {
            return;
        }

        // The flag is checked again because the subscription stays after the first handled death
        // sets it.
        if (AlreadyDisplayed)
        {
            return;
        }

        GlobalGameplayFeatures.Instance.tuto_death = true;
        SaveMgr.SaveActive.setDirty("tuto.death");

        new TicoutCallHintCardboard() { hintUid = "revive" }.Execute();
    }
}
