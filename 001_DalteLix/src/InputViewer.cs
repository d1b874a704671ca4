/*
 * Debug overlay that fills an InputControllerState through TiniesInput subscriptions and draws its
 * text in OnGUI.
 */
using UnityEngine;


public class InputViewer: MonoBehaviour
{
    public InputControllerState controllerState;
    private GUIStyle gs;

    const float fontSize = 23f;

    void Awake()
    {
        // Starts disabled, so OnGUI draws nothing, and Start, and with it setup, waits until the
        // component is first enabled.
        this.enabled = false;
    }


    void Start()
    {
        setup();
    }

    public void setup() {
        // An already assigned state is kept; each call to setup subscribes again.
        if(controllerState == null)
            controllerState = new InputControllerState();


        TiniesInput.subJoysticks(true, controllerState.mimic);
        TiniesInput.subButtons(true, controllerState.mimic);
        TiniesInput.subTriggers(true, controllerState.mimic);
        TiniesInput.subDPad(true, controllerState.mimic);
    }

    void OnGUI()
    {
        if(controllerState == null)
            return;

        string label = controllerState.stringify();


        if(gs == null) {
            gs = new GUIStyle();
            gs.richText = true;
        }

        // Scales a 23 px font at 1920 px width: a width of 1280 gives floor(15.33) = 15.
        float percent = fontSize / 1920f;
        int size = Mathf.FloorToInt(Screen.width * percent);

        gs.fontSize = size;
        GUI.Label(new Rect(10, 10, 500, 600), label, gs);
    }
}
