/*
 * Frames a virtual camera for frameTime seconds, five by default, then hands back control. Input
 * is blocked and the camera is activated; after the wait, the camera is deactivated, input is
 * unblocked and the action finishes.
 */
using System.Collections.Generic;
using System.Collections;
using DalteLix.Newton;
using Cinemachine;
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerSetVCamTemporary : TiniesFsmMaker
{
    [RequiredField]
    [ObjectType(typeof(CinemachineVirtualCamera))]
    public FsmObject vcam;
    public FsmFloat frameTime = 5f;

    public override void OnEnter()
    {
        base.OnEnter();

        // This tests the FsmObject field itself, not its value; when the field is missing, the
        // action finishes at once without blocking input.
        if (vcam == null)
        {
            log("issue : no vcam given ?");
            Finish();
            return;
        }

        StartCoroutine(execFraming());
    }

    private IEnumerator execFraming()
    {
        CinematicMgr.get().cinematicBlockerInput(true);

        TicoutSetVCamActive tSetActive = new TicoutSetVCamActive
        {
            vcam = vcam.Value as CinemachineVirtualCamera,
            value = true
        };
        tSetActive.Execute();
        
        log("framing: wait a bit");
        yield return new WaitForSeconds(frameTime.Value);

        tSetActive = new TicoutSetVCamActive
        {
            vcam = vcam.Value as CinemachineVirtualCamera,
            value = false
        };
        tSetActive.Execute();

        CinematicMgr.get().cinematicBlockerInput(false);
        log("framing: finished");
        Finish();
    }
}
