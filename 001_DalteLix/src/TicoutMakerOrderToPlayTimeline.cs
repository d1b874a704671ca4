/*
 * Builds a timeline order from a required PlayableAsset and an optional start Transform.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Playables;

public class TicoutMakerOrderToPlayTimeline : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform))]
    public FsmObject startPosition;

    [RequiredField]
    public PlayableAsset playableAsset;
    
    protected override TicoutOrder CreateOrder()
    {
        // startPosition has no RequiredField attribute, so it can be unset, which gives a null
        // start position here.
        return new TicoutOrderToPlayTimeline()
        {
            startPosition = startPosition.Value as Transform,
            playableAsset = playableAsset,
        };
    }
}
