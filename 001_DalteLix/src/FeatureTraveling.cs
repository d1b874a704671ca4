/*
 * Tracks a journey in two halves: travelIntention is filled while a trip is set up, and travelLast
 * keeps the result once signalIntentionCompletion folds the intention into it. Merging only
 * overwrites the ends the intention actually set, so the last known destination survives a
 * completion that named only an origin.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class FeatureTraveling
{
    [Serializable]
    public class TravelInfo
    {
        [SerializeField] public InfoConnectorArrival from;
        [SerializeField] public InfoConnectorArrival to;

        public void reset()
        {
            this.from = null;
            this.to = null;
        }

        public void merge(TravelInfo other)
        {
            // Example: last A→B merged with an intention whose from is null and to is C gives last
            // A→C.
            if (other.from != null)
            {
                this.from = other.from;
            }

            if (other.to != null)
            {
                this.to = other.to;
            }
        }

        public string stringify()
        {
            string str = "[";
            if (from != null)
            {
                str += from.stringify() + " --> ";
            }

            if (to != null)
            {
                str += to.stringify();
            }

            str += "]";
            return str;
        }
    }

    public TravelInfo travelLast;
    public TravelInfo travelIntention;

    public FeatureTraveling()
    {
        clear();
    }

    public void clear()
    {
        travelLast = new TravelInfo();
        travelIntention = new TravelInfo();
    }

    public void signalTravelOrigin(InfoConnectorArrival from)
    {
        travelIntention.from = from;
        // Clearing to keeps a previous destination from completing with this new origin.
        travelIntention.to = null;
    }

    public void signalTravelIntention(InfoConnectorArrival to, InfoConnectorArrival from = null)
    {
        travelIntention.from = from;
        travelIntention.to = to;
    }

    public void signalIntentionCompletion()
    {
        travelLast.merge(travelIntention);
        // Replacing rather than resetting drops both ends, so the next trip starts empty.
        travelIntention = new TravelInfo();
    }

    public InfoConnectorArrival travelGetLastKnownDestination()
    {
        return travelLast.to;
    }
}
