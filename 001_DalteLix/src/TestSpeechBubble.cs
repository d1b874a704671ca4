/*
 * Opens a speech bubble at a random spot once setup finishes, then replaces it with a new random
 * bubble on each left click.
 */
using fwp.localizator;
using UnityEngine;

public class TestSpeechBubble : TiniesObject
{
    SpeechBubble sb;

    protected override void setupLate() {
        base.setupLate();

        Debug.Log("testing bubble");

        gen();
    }

    private void gen() {
        if ( sb != null ) {
            // Closes the previous bubble before sb is overwritten, so only the newest bubble stays
            // open.
            sb.close();
        }

        // Float Random.Range includes both ends: x from -4 to 4, y from -2 to 2.
        var target = new Vector2(
            Random.Range(-4.0f, 4.0f),
            Random.Range(-2.0f, 2.0f)
        );

        var letter = new Vector2(
            Random.Range(100.0f, 300.0f),
            Random.Range(100.0f, 300.0f)
        );

        sb = SpeechBubble.create();
        sb.setup(target, letter).open();
    }

    void Update() {
        // Clicks are ignored until gen has stored a bubble.
        if ( sb == null ) {
            return;
        }

        if ( Input.GetMouseButtonDown(0) ) {

            gen();

        }

    }

}
