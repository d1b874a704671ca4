using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// small construct to be assigned to all 
/// entities that can interact with a fluid surface
/// </summary>
public interface iSurfaceCrawler {
  BrainCritterTiny getBrain ();
  KappaRigidbody2DProxy getProxyRigid ();
  public Vector2 velocity { get { return getProxyRigid ().GetVelocity (); } }
  public float velocityX { get { return getProxyRigid ().GetVelocity ().x; } }
  public float velocityY { get { return getProxyRigid ().GetVelocity ().y; } }
}
