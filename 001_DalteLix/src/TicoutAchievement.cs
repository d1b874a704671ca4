/*
 * Unlocks the assigned achievement through TiniesAchievements. If the achievement or the instance
 * is null, it skips the unlock. It always signals completion.
 */
using DalteLix.Tico;
using System;

public class TicoutAchievement : Ticout {
    public DataAchievement achievement;
    public override void Execute(Action onDone) {
        if(achievement==null || TiniesAchievements.Instance==null) { onDone?.Invoke(); return; }

        TiniesAchievements.Instance.unlock(achievement);
        onDone?.Invoke();
    }
}
