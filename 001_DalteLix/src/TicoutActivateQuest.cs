/*
 * Starts the assigned quest through the SaintExupery singleton, then calls onDone right away.
 */
using System;
using DalteLix.Singleton;
using DalteLix.Tico;

[Serializable]
public class TicoutActivateQuest : Ticout
{
	public QuestData quest;
	public override void Execute (Action onDone)
	{
		Singleton<SaintExupery>.instance.StartNewQuest (quest);
		onDone?.Invoke ();
    }
}
