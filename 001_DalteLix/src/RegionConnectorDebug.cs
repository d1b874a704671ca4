/*
 * A 2D trigger that sets an info text when a tiny enters, and on travel confirmation waits one
 * second and then streams its target connector.
 */
using DalteLix.Fader;
using UnityEngine;


public class RegionConnectorDebug : TiniesObjectUpdate 
{
    public string infoWindowText = "C'est parti !";
    public InfoConnectorArrival target;
    Coroutine delay;

    protected override void setupInternal()
    {
        base.setupInternal();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log($"{getStamp()} EXIT ! {collision}");

        // Leaving the trigger stops a pending travel, so the teleport never runs.
        if(delay != null)
        {
            StopCoroutine(delay);
            delay = null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log($"{getStamp()} =======CONNECTOR========= ENTER ! {collision}");
        
        // The tiny is searched under the colliding object's root, so a collider on any child part
        // counts.
        BrainCritterTiny tiny = collision.transform.root.GetComponentInChildren<BrainCritterTiny>();
        if (tiny == null) {
            Debug.LogWarning("NOT A TINY ?");
            return;
        }
        
        // Entering again while a travel is pending does nothing.
        if (delay == null) OpenInfoWindow();
    }

    private void OpenInfoWindow()
    {
        if (infoWindowText.Length <= 0) {
            Debug.LogWarning("window text is empty on connector", this);
            // An empty text falls back to a prompt naming the target destination.
            infoWindowText = $"Go to {target.Destination} ?";            
        }
    }

    void TravelConfirmedCallback()
    {
        delay = StartCoroutine(processToAdventure());
    }

    System.Collections.IEnumerator processToAdventure()
    {
        yield return new WaitForSeconds(1);  // to be sure that lvl wiped out with all the memo
        teleport();
    }

    void teleport() {
        Debug.Log($"{getStamp()} TELEPORT");
        // No completion callback is passed to the stream call.
        MiomesStreamer.streamConnector(target, null);
    }
}
