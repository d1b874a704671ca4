/*
 * Encyclopedia signature for ingredients, with codex UI and an ingredient type serialized
 * privately and exposed read-only.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Lanravex/Signatures/ +ingredient", order = 1)]
public class SignatureIngredients : SignatureEncyclopedia
{
  [Header("codex")]
  public SignatureUiCodex uiCodex;

  [Header("ingredient")]
  [SerializeField] IngredientType _type;
  public IngredientType type => _type;
 
}
