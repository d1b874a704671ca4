/*
 * Lesson trinket. It broadcasts unpickable only when its signature's lesson is unlocked in the
 * encyclopedia save view. Picking up too many sends postcardPickup when the trinket is known in
 * the encyclopedia.
 */
using fwp.save;
using UnityEngine;

public class OisterTrinketLesson : OisterTrinket
{
    [Tooltip("uniq case : quand on dépasse le max de collect")] public string postcardPickup;
    
    protected override bool mustBroadcastUnpickable()
    {
        // Without a signature it never broadcasts unpickable.
        if (signature == null)
            return false;
       
        return SaveViewEncyclopedia.IsUnlockedLesson(signature);
    }
    protected override void onPickedUpTooMany()
    {
        base.onPickedUpTooMany();
        // The postcard is sent only after the base handling and only if the encyclopedia knows
        // this trinket.
        if (isKnownInEncyclopedia())
        {
            Debug.LogWarning("postcard for lesson : " + postcardPickup);
            PostOffice.fetchPost(string.Empty).sendPostcard(postcardPickup);
        }
    }
}
