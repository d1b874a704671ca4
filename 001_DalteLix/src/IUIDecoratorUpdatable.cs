/*
 * Receives a 2D cursor position when the camera position is updated.
 */
using UnityEngine;

public interface IUIDecoratorUpdatable
{
    void OnCameraPositionUpdated(Vector2 cursorPosition);
}
