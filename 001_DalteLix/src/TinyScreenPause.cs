/*
 * An empty overlay subclass, flagged with the Obsolete attribute.
 */
using System;
using UnityEngine;

[Obsolete("see : OverlayPause")]
public class TinyScreenPause : TiniesOverlay
{
}
