/*
 * Camera helpers that test world points and bounds against the visible frame in viewport space.
 * They also turn the frame into world bounds, which are used with a margin to find points lying
 * past it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CameraExtensions
{
    public static bool IsWithinFrame(
        this Camera camera,
        Bounds bounds) 
    {
        // Only the four x–y corners are tested, so true means at least one corner is on screen;
        // bounds larger than the frame with no corner inside give false.
        return camera.IsWithinFrame(bounds.min) || 
               camera.IsWithinFrame(bounds.max) || 
               camera.IsWithinFrame(bounds.min + Vector3.right * bounds.size.x) || 
               camera.IsWithinFrame(bounds.max + Vector3.left * bounds.size.x);
    }

    public static bool IsWithinFrame(
        this Camera camera, 
        Transform transform) 
        => camera.IsWithinFrame(transform.position);

    public static bool IsWithinFrame(
        this Camera camera, 
        Vector2 position) 
    {    
        // Viewport x and y run from 0 to 1 across the frame; assigning to a Vector2 drops the
        // depth before the unit-box test.
        Vector2 viewportCoordinate = camera.WorldToViewportPoint(position);
        return GetViewportBounds().Contains(viewportCoordinate);
    }

    private static Bounds GetViewportBounds() 
        => new Bounds(Vector3.one * 0.5f, Vector3.one); 

    public static bool TryGetFirstItemOutsideOfFrame(this Camera cam, IReadOnlyList<Vector2> list, out Vector2 result)
    {
        var boundsWorld = FrameToWorldBounds(cam);
        // Expand adds 4 to each size, which is a margin of 2 world units per side; a 10-wide frame
        // becomes 14 wide.
        boundsWorld.Expand(4f);
        return boundsWorld.TryGetFirstItemOutside(list, out result);
    }

    public static Bounds FrameToWorldBounds(this Camera camera)
    {
        // A depth of minus the camera's z puts the corners on the z=0 plane for a camera on the z
        // axis looking along +z; the Vector2s drop z, so the bounds are flat at z 0.
        Vector2 min = camera.ViewportToWorldPoint(new Vector3(0, 0, camera.transform.position.z * -1));
        Vector2 max = camera.ViewportToWorldPoint(new Vector3(1, 1, camera.transform.position.z * -1));
        
        var bound = new Bounds
        {
            min = min,
            max = max
        };
        
        return bound;
    }
}
