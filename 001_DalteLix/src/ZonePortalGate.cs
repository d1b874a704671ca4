/*
 * Obsolete ZopoTico subclass adding no members.
 */
using System;

[Obsolete("utiliser ZonePortalInvert a la place")]
public class ZonePortalGate : ZopoTico
{
}
