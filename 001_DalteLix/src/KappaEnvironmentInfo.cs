/*
 * Casts 2D rays configured in the inspector on every fixed update and keeps the latest hit under
 * each ray's name. Each ray starts at a child, named by origin, of a Raycasts transform under the
 * appearance pivot. It points along that child's forward axis. RaycastIntersects reads the stored
 * results.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaEnvironmentInfo : KappaInfoProvider
{
    [System.Serializable]
    public struct Raycast
    {
        public string name;
        public string origin;
        public float distance;
        public LayerMask mask;
    }
    
    [SerializeField] Raycast[] raycasts;

    KappaVisualInfo visual;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        visual = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
    }

    public override void dematerialize()
    {
        base.dematerialize();
        // Dropping stored hits means no ray reports an intersection after dematerializing until
        // casts run again.
        info.Clear();
    }

    Dictionary<string, RaycastHit2D> info = new Dictionary<string, RaycastHit2D>();

    public bool RaycastIntersects(string name)
    {
        return RaycastIntersects(name, out _);
    }

    public bool RaycastIntersects(string name, out RaycastHit2D hitInfo)
    {
        // A name that was never cast, or that was cast but hit nothing (null collider), reads as
        // false.
        return info.TryGetValue(name, out hitInfo) && hitInfo.collider != null;
    }
    
    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        ThrowConstantRaycasts();
    }

    private void ThrowConstantRaycasts()
    {
        foreach (Raycast raycast in raycasts)
        {
            
            var t = brain.Appearance.pivotSymbol.Find("Raycasts").Find(raycast.origin);
            info[raycast.name] = Physics2D.Raycast(t.position, t.forward, raycast.distance, raycast.mask.value);
        }
    }
}
