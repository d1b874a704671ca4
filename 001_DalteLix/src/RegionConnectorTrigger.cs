/*
 * A 2D trigger meant to start travel toward its target connector when a tiny enters, with the same
 * delayed teleport and exit cancel as the debug connector.
 */
using DalteLix.Fader;
using UnityEngine;


public class RegionConnectorTrigger : TiniesObject 
{
    public InfoConnectorArrival target;

    public string infoWindowText = "C'est parti !";

    Coroutine delay;

    protected override void setupInternal()
    {
        base.setupInternal();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log($"{getStamp()} EXIT ! {collision}");

        // Leaving the trigger cancels a pending travel coroutine.
        if(delay != null)
        {
            StopCoroutine(delay);
            delay = null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log($"{getStamp()} =======CONNECTOR========= ENTER ! {collision}");
        
        // The tiny is looked up under the colliding object's root, so a child collider counts.
        BrainCritterTiny tiny = collision.transform.root.GetComponentInChildren<BrainCritterTiny>();
        if (tiny == null) {
            Debug.LogWarning("NOT A TINY ?");
            return;
        }
        
        throw new System.NotImplementedException("yes/no window");
    }

    void TravelConfirmedCallback()
    {
        delay = StartCoroutine(processToAdventure());
    }

    System.Collections.IEnumerator processToAdventure()
    {
        yield return new WaitForSeconds(1);  // to be sure that lvl wiped out with all the memo
        // The teleport runs one second after confirmation unless an exit cancels it first.
        teleport();
    }

    void teleport() {
        Debug.Log($"{getStamp()} TELEPORT");
        MiomesStreamer.streamConnector(target, null);
    }
}
