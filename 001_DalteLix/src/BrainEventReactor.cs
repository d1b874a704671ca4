/*
 * Runs configured ticout lists when the brain returned by brainGetter dispatches a matching
 * gameplay event. StartToReact resolves the brain once and subscribes OnEvent to its
 * KappaEventDispatcher. StopToReact unsubscribes from that same cached brain, so it only works
 * after StartToReact has found a brain.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

public class BrainEventReactor : TiniesAtom
{
    [Serializable]
    public struct Listener
	{
		[GameplayEventStringPicker] 
        public string eventName;
        [HashOf("eventName")] 
        public int eventHash;
		[SerializeReference, SubclassSelector]
		public Ticout[] ticouts;
    }

	public BrainSelector brainGetter;
	
    public Listener[] listeners;

	private BrainBase brainStart;


    public void StartToReact()
    {			
		brainStart = brainGetter.Get();
        if (brainStart != null)
        {
			brainStart.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched += OnEvent;
        }
    }

    public void StopToReact()
    {
		if (brainStart == null)
		{
			Debug.LogWarning("this reactor was NOT Start, can't stop");
			return;
		}
        
        if (brainStart != null)
        {
			brainStart.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched -= OnEvent;
        }
    }

    private void OnEvent(object source, int eventHash)
    {
        // Every listener whose hash equals the event runs, in array order, so two listeners on one
        // event both fire.
        foreach (Listener listener in listeners)
        {
            if (listener.eventHash == eventHash)
            {
                TicoUtility.ExecuteAll(listener.ticouts);   
            }
        }
    }
}
