/*
 * Reports whether it is in its open position and gives its top position as a 2D point.
 */
using UnityEngine;

public interface IShutterBlocker
{
    bool isInOpenPosition();
    Vector2 getTopPosition();
}
