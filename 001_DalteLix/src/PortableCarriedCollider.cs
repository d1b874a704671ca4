/*
 * Keeps the collider enabled only while the portable is being carried. It copies the tracker's
 * status at setup and then follows its statusChanged event. The handler is removed on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PortableCarriedCollider : TiniesObject
{
    private Collider collider;
    private PortableCarriedTracker tracker;

    protected override void setupInternal()
    {
        base.setupInternal();
        collider = GetComponent<Collider>();
        if (tracker is null) tracker = FindObjectOfType<PortableCarriedTracker>();
        tracker.statusChanged += OnStatusChanged;
        collider.enabled = tracker.portableIsBeingCarried;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if(tracker != null) tracker.statusChanged -= OnStatusChanged;
    }

    private void OnStatusChanged(bool value)
    {
        collider.enabled = value;
    }

}
