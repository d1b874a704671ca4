/*
 * Serializable holder of a jukebox zone name and a runtime-only portal reference; apply does
 * nothing.
 */
using System;

[Serializable]
public struct ZoneCrosserData
{
    [NonSerialized]
    public ZonePortal d_portalCurr;

    public string jukeboxZone;

    public void apply()
    {

    }
}
