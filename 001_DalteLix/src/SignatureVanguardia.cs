/*
 * Encyclopedia signature for outposts. It carries arrival connector data and reports "outpost" as
 * its discovery type name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/vanguardia", order = 1)]
public class SignatureVanguardia : SignatureEncyclopedia
{
    [Header("vanguardia")]
    public InfoConnectorArrival arrival;

    public override string getDiscoveryTypeName() => "outpost";
}
