/*
 * Obsolete ZopoTico subclass adding no members.
 */
using System;

[Obsolete("utiliser ZopoTico a la place")]
public class ZonePortalBox : ZopoTico
{
}
