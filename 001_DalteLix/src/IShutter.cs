/*
 * Activates a shutter for an owner component and reports whether the shutter is in its open
 * position.
 */
using UnityEngine;

public interface IShutter
{
    void activeShutter(Component owner);
    bool isInOpenPosition();
}
