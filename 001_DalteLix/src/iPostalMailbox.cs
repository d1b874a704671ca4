/*
 * Contract for objects that take PostalEvent notifications through onEvent and also carry both
 * facebook interfaces.
 */
using fwp.industries.facebook;
using UnityEngine;

public interface iPostalMailbox : iTiniesFacebook, IFacebook
{
    void onEvent(PostalEvent evt);
}
