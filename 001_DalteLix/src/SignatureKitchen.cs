/*
 * Kitchen building with three ingredient type slots and a set of default locked ingredients. It
 * can report whether all of those defaults are unlocked.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/kitchen", order = 1)]
public class SignatureKitchen : SignatureBuilding
{
  [Header("Ingredients")]
  [SerializeField] IngredientType _type1, _type2, _type3;
  [SerializeField][Tooltip("les ingredients selectionnés par default")] SignatureIngredients[] _lockedIngredients = default;
  
  public IngredientType type1 => _type1;
  public IngredientType type2 => _type2;
  public IngredientType type3 => _type3;

  public SignatureIngredients[] LockedIngredients => _lockedIngredients;

  public bool HasBaseIngredient()
  {
      // Fails at the first locked ingredient not yet unlocked in the save view; an empty array
      // returns true.
      foreach (var locked in _lockedIngredients)
      {
          if (!SaveViewEncyclopedia.IsUnlocked(locked)) return false;
      }
      return true;
  }
}
