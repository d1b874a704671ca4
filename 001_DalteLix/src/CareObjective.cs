using System;
using UnityEngine;

/// <summary>
/// Serialized objective: how many activities are needed and the icon shown in its bubble.
/// </summary>
[Serializable]
// Classe représentant un objectif : sa valeur, et son image
public class CareObjective 
{
    [Tooltip("Quantity of activities to complete the goal")]
    public int goal;
    [Tooltip("Image de l'objectif pour cet activity")]
    public Sprite goalIcon;
}
