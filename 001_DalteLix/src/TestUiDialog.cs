/*
 * Holds Inspector fields for two dialog sequences, a set of texts and two speaker names, and
 * overrides setupInternal and update to call their base versions.
 */
using UnityEngine;

public class TestUiDialog : TiniesObjectUpdate
{
    [Header("dialog sequence")]
    public DataTiniesDialog t_sequence;
    public DataTiniesDialog y_sequence;

    [Header("dialog ui trial")]
    public string[] texts;
    public string speakerName;
    public string otherSpeakerName;

    protected override void setupInternal() {
        base.setupInternal();
    }


    protected override void update() {
        base.update();
        if ( Input.GetKeyDown(KeyCode.T) ) {
        }
        if ( Input.GetKeyDown(KeyCode.Y) ) {
        }


    }
}
