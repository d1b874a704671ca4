/*
 * Enums for the day or night half and the 24 game hours; hour ordinals start with h06 as 0.
 */
using System;
using UnityEngine;

[Serializable]
public enum StarlightHalfDay
{
    none,
    day,
    night,
}
[Serializable]
public enum StarlightHours
{
    h06,
    h07,
    h08,
    h09,
    h10,
    h11,
    h12,
    h13,
    h14,
    h15,
    h16,
    h17,
    h18,
    h19,
    h20,
    h21,
    h22,
    h23,
    h00,
    h01,
    h02,
    h03,
    h04,
    h05,
}
