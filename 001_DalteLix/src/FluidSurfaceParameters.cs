/*
 * Holds tunable values for a fluid surface: spring stiffness, dampening and neighbour spread,
 * point spacing, collision box sizes, and the resistances that scale contact impulses.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "FluidSurfaceParameters", menuName = "ScriptableObjects/FluidSurfaceParameters", order = 111)]
public class FluidSurfaceParameters : ScriptableObject {
  public float stiffness;
  public float dampening;
  public float spreadStrength;
  public float distancePointsSurface = 0.5f;
  public Vector2 sizeSurfacePoints = new Vector2 (1.4f, 0.5f);

  public float resistanceUpward = 40f;
  public float resistanceDownward = 40f;
  public float offsetRectangleDownward = 1.6f;
  public Vector2 refSizeLanravex = new Vector2 (0.43f, 0.8f);
}
