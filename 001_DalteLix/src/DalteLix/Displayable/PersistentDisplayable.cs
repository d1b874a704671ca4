using UnityEngine;

namespace DalteLix.Displayable
{
    /// <summary>
    /// Stays inside the main camera's frame while its target is outside it.
    /// </summary>
    public class PersistentDisplayable : Displayable
    {
        protected override Vector3 GetDisplayPosition()
        {
            Vector3 position = target.position;
            Camera camera = Camera.main;
            if (camera == null)
                return position;

            Bounds frame = camera.FrameToWorldBounds();
            position.x = Mathf.Clamp(position.x, frame.min.x, frame.max.x);
            position.y = Mathf.Clamp(position.y, frame.min.y, frame.max.y);
            return position;
        }
    }
}
