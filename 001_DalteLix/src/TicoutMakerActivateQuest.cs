/*
 * Ticout action that activates the assigned quest through a TicoutActivateQuest.
 */
using DalteLix.Tico;

public class TicoutMakerActivateQuest : FsmStateTicoutAction
{
    public QuestData quest;

    protected override Ticout CreateTicout()
    {
        return new TicoutActivateQuest()
        {
            quest = this.quest
        };
    }
}
