/*
 * Builds a ticout that jumps the given PlayableDirector using m_TimeJump, which is a plain float
 * rather than an FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine.Playables;

public class TicoutMakerTimelineJumpTime : FsmStateTicoutAction
{
    public PlayableDirector timeline;
    public float m_TimeJump;

    protected override Ticout CreateTicout()
    {
        return new TicoutTimelineJumpTime()
        {
            timeline = this.timeline,
            m_TimeJump = this.m_TimeJump
        };
    }
}
