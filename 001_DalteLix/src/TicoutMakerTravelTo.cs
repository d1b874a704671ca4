/*
 * Builds a ticout that travels to a specific miome and arrival point. The miome comes from its
 * selector, which must be set, and an optional postcard for arrival and the dynamic-team flag are
 * passed along.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;

#pragma warning disable 0649

public class TicoutMakerTravelTo : FsmStateTicoutAction
{
    public MakerMiomeSelector miome;
    public string arrival;
    public string postcardOnArrival;
    [HutongGames.PlayMaker.Tooltip("don't use vestiaire, use actual last known team")]
    public bool useDynamicTeam;

    protected override Ticout CreateTicout()
    {
        return new TicoutTravelToSpecific
        {
            miome = this.miome.miome,
            arrival = this.arrival,
            postcardOnArrival = postcardOnArrival,
            useDynamicTeam = useDynamicTeam
        };
    }
}
