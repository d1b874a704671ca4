/*
 * Tracks which KappaToBeCarried items are currently reported as carried through
 * CarriedStatusUpdateEvent, and raises statusChanged only on transitions. It fires true when the
 * first item is added and false when the last one is removed. The Contains checks ignore repeated
 * reports, so each portable is counted once.
 */
using System;
using System.Collections.Generic;
using DalteLix.PubSub;

public class PortableCarriedTracker : TiniesObject
{

    private List<KappaToBeCarried> _portables = new List<KappaToBeCarried>();

    public event Action<bool> statusChanged;
    public bool portableIsBeingCarried => _portables.Count > 0;


    protected override void build()
    {
        base.build();

        MessageBroker.instance.Subscribe<CarriedStatusUpdateEvent>(OnCarriedStatusUpdate);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MessageBroker.instance.Unsubscribe<CarriedStatusUpdateEvent>(OnCarriedStatusUpdate);
        // The list is emptied without raising statusChanged.
        _portables.Clear();
    }

    private void OnCarriedStatusUpdate(in MessagePayload<CarriedStatusUpdateEvent> msg)
    {
        if (msg.data.newValue)
        {
            if (!_portables.Contains(msg.data.kappaToBeCarried))
            {
                _portables.Add(msg.data.kappaToBeCarried);
                // If two portables are picked up, only the first raises true; dropping both raises
                // false only when the count falls back to zero.
                if (_portables.Count == 1)
                {
                    statusChanged?.Invoke(true);
                }
            }
        }
        else
        {
            if (_portables.Contains(msg.data.kappaToBeCarried))
            {
                _portables.Remove(msg.data.kappaToBeCarried);
                if (_portables.Count == 0)
                {
                    statusChanged?.Invoke(false);
                }
            }
        }
    }
}
