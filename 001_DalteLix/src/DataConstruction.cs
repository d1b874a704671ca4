/*
 * Holds construction tuning values and no logic. There are minimum and maximum per-building counts
 * for garlands, mobiles and lamps, and ground and platform snap and penetration tolerances. It
 * also has garland length and height limits, plus the distance band and cone angle used for
 * ornament anchors.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Construction/New Construction Params", order = 1)]
public class DataConstruction : ScriptableObject
{
    /// <summary>
    /// The three minimum counts have no initializer, so they start at 0; the matching maxima of 4,
    /// 2 and 2 sit at the end of the ornament section.
    /// </summary>
    [Header("number of ornaments per building")]
    public int minGarlandPerBuilding;
    public int minMobilePerBuilding;
    public int minLampPerBuilding;

    [Header("Placement")]
    [Tooltip("Distance verticale depuis le sol en-dessous de laquelle un objet est snappé au sol lorsqu'il est construit.\n Pour les plantes et sculptures, c'est aussi ce qui détermine l'apparence du ghost de l'objet (position valide/non valide)")]
    public float groundSnapDistance = 1.5f;
    /// <summary>
    /// With the defaults, ground accepts 1.0 unit of overlap against 0.1 for platforms, ten times
    /// less.
    /// </summary>
    [Tooltip("Définit la quantité d'overlap que l'on autorise avec le sol (un bâtiment peut être posé un peu dans sol)")]
    public float groundPenetrationTolerance = 1.0f;
    [Tooltip("Définit la quantité d'overlap que l'on autorise avec les plates-formes (un bâtiment peut être posé un peu dans une plate-forme. /!\\ Etant donné l'épaisseur d'une plate-forme, cette valeur doit rester faible)")]
    public float platformPenetrationTolerance = 0.1f;

    [Header("Ornements")]
    [Tooltip("longueur minimum d'une guirlande")]
    public float garlandMinLength = 9f;
    [Tooltip("longueur maximum d'une guirlande")]
    public float garlandMaxLength = 20f;
    [Tooltip("permet d'avoir des guirlandes dont les points d'accroche ne sont pas au m�me niveau verticalement")]
    public float garlandMaxHeightDiff = 10f;

    /// <summary>
    /// The two distances default to 5 and 30, leaving a 25-unit band between minimum and maximum.
    /// </summary>
    [Tooltip("distance maximum � laquelle un b�timent peut accrocher des ornements")]
    public float maxOrnamentDistanceFromBuilding = 30f;
    [Tooltip("distance minimum � laquelle un ornement doit se trouver par rapport � un b�timent")]
    public float minOrnamentDistanceFromBuilding = 5f;
    [Tooltip("on cherche des accroches pour les ornements en envoyant des raycasts dans un cone qui part du b�timent, vers le haut et vers le bas")]
    public float ornamentAnchorsConeAngle = 60;
    public int maxGarlandPerBuilding = 4;
    public int maxMobilePerBuilding = 2;
    public int maxLampPerBuilding = 2;

}
