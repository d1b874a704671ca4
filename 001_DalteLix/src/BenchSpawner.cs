/*
 * Bench tool that cycles spawn candidates listed in a DataFactorySignatures asset and pans a
 * camera pivot with the joystick. The layer is active while factoIndex and candidIndex are both
 * non-negative; D-pad north toggles it, setting both to 0 or both to -1. Face buttons are accepted
 * only while the layer is active and not busy: east and west move through candidates, north moves
 * to the next factory and south places the current candidate. solveCandidate runs after every
 * index change, and delayMaterialize marks the layer busy until a candidate is materialized.
 */
using UnityEngine;
using Cinemachine;
using fwp.industries;

public class BenchSpawner : TiniesObjectUpdate, ISelectableButton, ISelectableDpad {

    public DataFactorySignatures signatures;

    public CinemachineVirtualCamera vcam;
    public Transform pivotCamera;
    float camPanSpeed = 20f;

    int factoIndex;
    int candidIndex;
    iTiniesFactoryObject candidate;
    BrainBase candidateBusy;
    Vector2 camMove;

    BenchEnviro bEnviro;

    public bool showInputs = false;

    protected override void setupInternal() {
        base.setupInternal();

        bEnviro = FindAnyObjectByType<BenchEnviro>();

        signatures.fetchs();

        // Only presses are forwarded and releases are dropped, so onButton and onDPad always
        // receive status true from these subscriptions.
        TiniesInput.subButtons(true, (type,status) => {
            if(status) {
                this.onButton(type, true);
            }
        });

        TiniesInput.subDPad(true, (type,status) => {
            if(status) {
                this.onDPad(type, true);
            }
        });

        // The first callback stores the stick vector each time it fires and the second zeroes it,
        // so update keeps panning until the stick is released.
        TiniesInput.subJoysticks(true, (t,v) => {
            camMove = v;
        }, (t) => {
            camMove = Vector2.zero;
        });

        // Both indexes at 0 make isLayerActive true, so the DPAD_NORTH call below toggles the
        // layer off and runs the deactivate branch once during setup.
        factoIndex = 0;
        candidIndex = 0;

        // fisrt DPAD to get first candidate
        onDPad(InputDPad.DPAD_NORTH, true);
    }

    protected override void setupLate() {
        base.setupLate();

        Debug.Log("    show inputs ? "+showInputs.ToString(), this);
        if(showInputs) {
            FindAnyObjectByType<InputViewer>().enabled = true;
        }
    }
    protected override void update() {
        base.update();

        if(pivotCamera != null) {
            // Pan distance is stick times deltaTime times camPanSpeed: a full stick of (1,0) at 60
            // frames per second moves the pivot about 0.33 units per frame.
            if(camMove.sqrMagnitude != 0) {
                pivotCamera.position += (Vector3)camMove * Time.deltaTime * camPanSpeed;
            }


            // A held candidate is moved onto the pivot every frame, so it follows the camera pan.
            if(candidate != null) {
                (candidate as Behaviour).transform.position = pivotCamera.position;
            }
        }
    }

    public bool onDPad(InputDPad evt, bool status) {
        if(evt == InputDPad.DPAD_NORTH) {
            activateLayer(!isLayerActive());
            return true;
        }
        return false;
    }

    void activateLayer(bool flag) {
        if(flag) {
            Debug.Log("spawner : activate");
            // Each activation starts again from the first candidate of the first factory.
            factoIndex = 0;
            candidIndex = 0;
            solveCandidate();
            vcam.enabled = true;
            TinySelector.instance.deselectTinies();
            TinySelector.instance.queueSelection(bEnviro, true);
        } else {
            Debug.Log("spawner : de-activate", this);
            // -1 on both indexes is the inactive marker read by isLayerActive; solveCandidate then
            // dematerializes and drops the current candidate.
            factoIndex = -1;
            candidIndex = -1;
            solveCandidate();
            vcam.enabled = false;
            TinySelector.instance.unqueueSelection(bEnviro);
            // After the bench selection is removed, control passes to a random team member and the
            // octree candidates are refreshed.
            TinySelector.instance.setControllableSelection(TinyTeam.instance.GetRandomMember());
            OctreeManager.instance.refreshCandidates();

        }
    }

    public bool onButton(InputButtons type, bool status) {

        // Busy is checked before active, so a press while a candidate is still materializing is
        // refused even on an active layer.
        if(isLayerBusy()) {
            Debug.LogWarning("layer is BUSY");
            return false;
        }
        if(!isLayerActive()) {
            Debug.LogWarning("layer is NOT ACTIVE: "+type.ToString());
            return false;
        }

        switch (type)
        {
            case InputButtons.PAD_EAST:
                swapCandidate(1);
                break;
            
            case InputButtons.PAD_WEST:
                swapCandidate(-1);
                break;
            
            case InputButtons.PAD_SOUTH:
                instantiateCandidate();
                break;

            case InputButtons.PAD_NORTH:
                swapFacto();
                break;


        }

        // Returns false whether or not a button was handled.
        return false;
    }

    void swapCandidate(int dir) {
        // Wraps at both ends: with 3 candidates, index 2 plus 1 gives 0 and index 0 minus 1 gives
        // 2.
        candidIndex += dir;
        var sig = signatures.signatures[factoIndex];
        if( candidIndex >= sig.candidates.Length ){
            candidIndex = 0;
        } else if(candidIndex < 0) {
            candidIndex = sig.candidates.Length -1;
        }
        Debug.Log(candidIndex+"/"+sig.candidates.Length);
        solveCandidate();
    }

    void swapFacto() {
        // candidIndex is kept when valid for the next factory's candidate list, else reset to 0.
        factoIndex ++;
        // The index only ever advances by one, so this wrap to 0 is the branch taken; with 2
        // factories, index 1 becomes 0.
        if(factoIndex >= signatures.signatures.Length) {
            factoIndex = 0;
        } else if(factoIndex < 0){
            factoIndex = signatures.signatures.Length - 1;
        }

        if(candidIndex >= signatures.signatures[factoIndex].candidates.Length) {
            candidIndex = 0;
        }

        Debug.Log(factoIndex+"/"+signatures.signatures.Length);
        solveCandidate();
    }

    void instantiateCandidate() {

        // Placing turns physics off and, for a tiny, makes it playable, which leaves the object in
        // the scene as a regular actor.
        if(candidate != null) {
            var br = candidate as BrainFactoryCandidate;
            if(br != null) {
                BrainUtility.SetPhysicsActive(br, false);
                var tiny = br as BrainCritterTiny;
                if(tiny != null) {
                    BrainUtility.SetPlayable(tiny, true);
                }
            }
        }

        // Clearing candidate before solveCandidate keeps the placed object from being
        // dematerialized there.
        candidate = null;
        solveCandidate();
    }

    void solveCandidate() {
        // The previous candidate is dematerialized before any other check, so every index change
        // removes it from view.
        if(candidate != null) {
            candidate.dematerialize();
        }

        if(!isLayerActive()) {
            candidate = null;
            Debug.LogWarning("layer inactive ! no solving possible");
            return;
        }

        // Both indexes must be in range for these arrays. isLayerActive only rules out negatives,
        // so an out-of-range index throws here.
        var facto = signatures.signatures[factoIndex];
        var cand = facto.candidates[candidIndex];
        var tmp_candid = candidate as Behaviour;
        Debug.Log("new spawner selection : "+tmp_candid, tmp_candid);
        // The placement below runs only when candidate holds a Behaviour.
        if(tmp_candid == null) {
            return;
        }

        // put in front of camera
        var dst = Camera.main.transform.position;
        dst.z = 0;
        tmp_candid.transform.position = dst;
        var br = tmp_candid as BrainFactoryCandidate;
        if(br != null) {
            BrainUtility.SetPhysicsActive(br, true);
            delayMaterialize(br);
        }
    }

    /// <summary>
    /// Runs fire-and-forget. candidateBusy is set for the whole wait, which makes onButton refuse
    /// input, and is cleared only after materialization. It waits for IsReadyDelayed to become true
    /// and then 100 ms more.
    /// </summary>
    async void delayMaterialize(BrainBase brain){
        candidateBusy = brain;
        await Cysharp.Threading.Tasks.UniTask.WaitUntil(() => {
                return brain.IsReadyDelayed;
            });
        await Cysharp.Threading.Tasks.UniTask.Delay(100);
        // Skips materialize when the brain has already become materialized during the waits.
        if(!brain.isMaterialized()){
            brain.materialize();
        }
        candidateBusy = null;
    }

    bool isLayerBusy() {
        return candidateBusy != null;
    }
    bool isLayerActive() {
        return factoIndex >= 0 && candidIndex >= 0;
    }
}
