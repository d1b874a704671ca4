/*
 * A ZopoTico that also opts into the team check during setup.
 */
using UnityEngine;
using DalteLix.Tico;

public class ZopoTicoTeam : ZopoTico
{
    protected override void setupInternal()
    {
        base.setupInternal();
        optinTeamCheck();
    }

}
