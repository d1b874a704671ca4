/*
 * Editor-created asset describing a quest: name, type, location, summary and ordered steps,
 * exposed read-only.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Quests/New Quest", order = 1)]
public class QuestData : ScriptableObject
{
    [SerializeField]
    private string m_QuestName;
    [SerializeField]
    private QuestType m_Type;
    [SerializeField]
    [BiomeStringPicker]
    private string m_Location;
    [SerializeField, TextArea]
    private string m_Summary;

    [SerializeField]
    private QuestStep[] m_Steps;

    public string QuestName => m_QuestName;
    public QuestType Type => m_Type;
    public string Location => m_Location;
    public string Summary => m_Summary;
    public int StepCount => m_Steps.Length;

    /// <summary>
    /// Index 0 is the first step; indices from StepCount up throw IndexOutOfRangeException.
    /// </summary>
    public QuestStep this[int i] => m_Steps[i];
}
