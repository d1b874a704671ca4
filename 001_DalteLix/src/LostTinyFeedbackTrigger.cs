/*
 * Shows one LostTinyFeedback for each lost member by listening to the killer's events. On a loss
 * it takes a pooled product, sets its duration to the time before death and displays it on the
 * member. On a reunion or a death it hides that product asynchronously and returns it to the pool.
 * On destroy it unsubscribes, hides and recycles any feedback still shown, and disposes the
 * factory.
 */
using System;
using System.Collections.Generic;
using DalteLix.Factory;
using Cysharp.Threading.Tasks;


using UnityEngine;

public class LostTinyFeedbackTrigger : TiniesObject
{

    [SerializeField] private LostTiniesKiller lostTiniesKiller;
    [SerializeField] private LostTinyFeedback lostFeedbackPrefab;

    private Factory<LostTinyFeedback> lostFeedbackFactory;

    Dictionary<BrainBase, LostTinyFeedback> feedbacks;

    protected override void build()
    {
        base.build();

        lostFeedbackFactory = new GameObjectFactory<LostTinyFeedback>(lostFeedbackPrefab);
        feedbacks = new Dictionary<BrainBase, LostTinyFeedback>();
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        // Five products are created ahead of time, before any loss can be raised.
        lostFeedbackFactory.StoreProducts(5);
        lostTiniesKiller.onTeamMemberLoss += OnTeamMemberLoss;
        lostTiniesKiller.onTeamMemberReunion += OnTeamMemberReunion;
        lostTiniesKiller.onTeamMemberDeath += OnTeamMemberDeath;
    }


    protected override void onDestroy()
    {
        base.onDestroy();

        if (lostTiniesKiller != null) {
            lostTiniesKiller.onTeamMemberLoss -= OnTeamMemberLoss;
            lostTiniesKiller.onTeamMemberReunion -= OnTeamMemberReunion;
            lostTiniesKiller.onTeamMemberDeath -= OnTeamMemberDeath;
        }

        foreach (var pair in feedbacks)
        {
            // Here the hide is synchronous, so the product is recycled right away while this
            // object is being torn down.
            pair.Value.Hide();
            lostFeedbackFactory.Recycle(pair.Value);
        }

        lostFeedbackFactory.Dispose();
    }

    private void OnTeamMemberLoss(BrainBase brain, float timeBeforeDeath)
    {
        LostTinyFeedback feedback = lostFeedbackFactory.GetProduct();
        feedback.SetDuration(timeBeforeDeath);
        feedback.DisplayAt(brain.transform);

        // Add throws on a duplicate key, but the killer raises a loss only for a member that has
        // no timer yet, so each brain has at most one entry.
        feedbacks.Add(brain, feedback);
    }

    private void OnTeamMemberReunion(BrainBase brain)
    {
        RemoveFeedbackOf(brain);
    }
    private void OnTeamMemberDeath(BrainBase brain)
    {
        RemoveFeedbackOf(brain);
    }

    private void RemoveFeedbackOf(BrainBase brain)
    {
        // The killer raises a reunion or a death only for brains it had marked as lost, so this
        // key is already present.
        LostTinyFeedback feedback = feedbacks[brain];
        HideAndRecycle(feedback).Forget();
        // The entry is removed right away, while the product is recycled only after its hide
        // animation finishes.
        feedbacks.Remove(brain);
    }

    private async UniTaskVoid HideAndRecycle(LostTinyFeedback feedback) 
    { 
        await feedback.HideAsync();
        lostFeedbackFactory.Recycle(feedback);
    }
}
