/*
 * Throw balancing: base horizontal and vertical strengths, plus extra strength from holding the
 * press up to pressTimeMax, mapped through a curve that defaults to identity.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/critter throw",order =1)]
public class DataCritterThrow : ScriptableObject
{
	[Header("base strength")]
	public float throwStrengthHorizontal = 10;
	public float throwStrengthVertical = 5;
	
	[Header("stay press")]
	public float pressTimeMax = 2;
	public float pressAddStrHorizontal = 10;
	public float pressAddStrVertical = 5;
	[Tooltip("transformation du temps en force")]
	public AnimationCurve pressTimeRatio = AnimationCurve.Linear(0, 0, 1, 1);
}
