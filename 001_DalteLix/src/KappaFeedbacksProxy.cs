/*
 * Collects Feedback components under two containers when built, keyed by their exact runtime type,
 * and keeps the SelectionFeedback ones in a separate list. All cached feedbacks are hidden on
 * EarlyInit and on dematerialize. Selection callbacks fan out to the selection feedbacks, and the
 * API looks up, triggers or toggles a feedback by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KappaFeedbacksProxy : KappaProxy, ISelectable, ISelectableCallback
{
    [SerializeField] private Transform feedbacksContainer;
    [SerializeField] private Transform additionalFeedbacksContainer;

    Dictionary<Type, Feedback> feedbacks;
    List<SelectionFeedback> selectionFeedbacks;

    protected override void build()
    {
        base.build();

        feedbacks = new Dictionary<Type, Feedback>();
        selectionFeedbacks = new List<SelectionFeedback>();
        CacheFeedbacks();
        CacheSelectionFeedbacks();
    }
    public override void EarlyInit()
    {
        base.EarlyInit();
        HideAll();
    }

    private void CacheFeedbacks()
    {
        if (feedbacksContainer)
        {
            // GetComponentsInChildren skips inactive objects by default, so feedbacks whose
            // objects are inactive at build time are not cached.
            Add(feedbacksContainer.GetComponentsInChildren<Feedback>());
        }

        if (additionalFeedbacksContainer)
        {
            Add(additionalFeedbacksContainer?.GetComponentsInChildren<Feedback>());
        }
    }

    void Add(Feedback[] candidates)
    {
        if (candidates == null)
            return;
        foreach (var candidate in candidates)
        {
            // The first feedback found for each type wins; later ones of the same type are
            // ignored.
            if (!feedbacks.ContainsKey(candidate.GetType()))
            {
                feedbacks.Add(candidate.GetType(), candidate);
            }
        }
    }

    private void CacheSelectionFeedbacks()
    {
        foreach (var feedbackPair in feedbacks)
        {
            if (feedbackPair.Value is SelectionFeedback selectionFeedback)
            {
                selectionFeedbacks.Add(selectionFeedback);
            }
        }
    }

    public override void dematerialize()
    {
        base.dematerialize();
        HideAll();
    }

    void HideAll()
    {
        // Hides every cached feedback, selection ones included, through each feedback's Hide.
        foreach (var feedback in feedbacks.Values)
        {
            feedback.Hide();
        }
    }

    #region ISelectableCallback
    void ISelectable.onSelected()
    {
        // Callbacks that arrive before build find no list and do nothing.
        if(selectionFeedbacks == null)
            return;
        foreach (var feedback in selectionFeedbacks)
        {
            feedback.OnSelection();
        }
    }

    void ISelectable.onUnselected()
    {
        if(selectionFeedbacks == null)
            return;
        foreach (var feedback in selectionFeedbacks)
        {
            feedback.OnDeselection();
        }
    }

    bool ISelectable.IsSelectable()
    {
        return true;
    }

    void ISelectableCallback.OnBecameSelectable()
    {
        if(selectionFeedbacks == null)
            return;
        foreach (var feedback in selectionFeedbacks)
        {
            feedback.OnBecameSelectable();
        }
    }

    void ISelectableCallback.OnBecameUnselectable()
    {
        if(selectionFeedbacks == null)
            return;
        foreach (var feedback in selectionFeedbacks)
        {
            feedback.OnBecameUnselectable();
        }
    }

    #endregion

    #region API
    public void TriggerFeedbackOfType<T>() where T : OneShotFeedback
    {
        var feedback = GetFeedbackOfType<T>();
        // If no feedback of that type is cached, this does nothing.
        feedback?.Trigger();
    }

    public void SetActiveFeedbackOfType<T>(bool value) where T : OnOffFeedback
    {
        var feedback = GetFeedbackOfType<T>();
        feedback?.SetActive(value);
    }

    public T GetFeedbackOfType<T>() where T : Feedback
    {
        // The lookup uses typeof(T) exactly, so asking for a base type does not find a feedback
        // registered under its subclass type, and the result is null.
        feedbacks.TryGetValue(typeof(T), out var feedback);
        return feedback as T;
    }
    #endregion
}
