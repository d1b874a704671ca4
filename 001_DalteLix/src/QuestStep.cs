/*
 * One quest step: its prompt and the event name that completes it.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestStep
{
    [SerializeField, TextArea, Tooltip("What is required for the step to complete")]
    private string m_Prompt;
    [SerializeField]
    private string m_ValidationEvent;

    public string Prompt => m_Prompt;
    public string ValidationEvent => m_ValidationEvent;
}
