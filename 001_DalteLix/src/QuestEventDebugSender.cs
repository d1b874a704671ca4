/*
 * Sends the chosen event string to the quest system from the component's context menu, for
 * testing.
 */
using DalteLix.Singleton;
using UnityEngine;

public class QuestEventDebugSender : MonoBehaviour
{
    public string evt;

    [ContextMenu("Send Event")]
    private void SendEvent()
    {
        Singleton<SaintExupery>.instance.ReceiveEvent(evt);
    }
}
