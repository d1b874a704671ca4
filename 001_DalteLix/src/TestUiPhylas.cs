/*
 * Shows phyla panels for testing: T or Y releases create one at random through CommonUiMgr, hiding
 * any panel this component showed before.
 */
using UnityEngine;

public class TestUiPhylas : MonoBehaviour
{
    public BrainCritterTiny tinyA;
    public BrainCritterTiny tinyB;

    UiPhyla active;

    // Update is called once per frame
    void Update()
    {
        if ( Input.GetKeyUp(KeyCode.T) ) {
            active = create();
            // Only T-created panels are marked persistant; Y-created ones keep their default.
            active.persistant = true;
        }
        if ( Input.GetKeyUp(KeyCode.Y) ) {
            active = create();
        }
    }

    private UiPhyla create() {
        // Picks actions or emotions with equal odds.
        PhylaType ptype = Random.value > 0.5f ? PhylaType.actions : PhylaType.emotions;
        int ops = -1;
        switch ( ptype ) {
            case PhylaType.actions:
            // Integer Random.Range excludes the upper bound: actions get 1 to 3, emotions get 1 to
            // 7.
            ops = Random.Range(1, 4);
            break;
            case PhylaType.emotions:
            ops = Random.Range(1, 8);
            break;

        }

        // Hides the current panel before fetching another, so at most one panel from this
        // component is shown.
        if ( active != null ) {
            UnityEngine.Debug.Log("phyla, hiding existing");
            CommonUiMgr.instance.phylas.hide(active);
            active = null;
        }

        active = CommonUiMgr.instance.phylas.fetch(ptype);

        // ops is always at least 1 here, because both enum cases set it before the cast.
        active.setupPhyla((uint)ops);

        // Attaches the panel to tinyA or tinyB with equal odds.
        var tiny = Random.value > 0.5f ? tinyA : tinyB;

        active.attachToBrain(tiny);

        active.show();

        return active;
    }

}
