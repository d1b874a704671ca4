/*
 * Asset that holds three editable durations for a discovery feedback display (shown, fade in, fade
 * out), exposed through read-only properties so runtime code cannot change them.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/UI/AnimData_DiscoveryFeedback", order = 1)]
public class AnimData_DiscoveryFeedback : ScriptableObject
{
    [SerializeField] float displayDuration = 3;
    [SerializeField] float fadeInDuration=2;
    [SerializeField] float fadeOutDuration = 2;

    public float DisplayDuration => displayDuration;
    public float FadeInDuration => fadeInDuration;
    public float FadeOutDuration => fadeOutDuration;
}
