/*
 * Asset holding a plain array of sprites.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Sprites/sprite list", order = 98)]
public class DataSpriteList : ScriptableObject
{
  public Sprite[] database;
}
