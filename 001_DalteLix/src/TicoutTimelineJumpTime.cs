/*
 * Sets the PlayableDirector's current time to m_TimeJump and completes immediately.
 */
using UnityEngine.Playables;
using DalteLix.Tico;

[System.Serializable]
public class TicoutTimelineJumpTime : Ticout
{
    public PlayableDirector timeline;
    public float m_TimeJump;

    public override void Execute(System.Action onDone)
    {
        timeline.time = m_TimeJump;

        onDone?.Invoke();
    }
}
