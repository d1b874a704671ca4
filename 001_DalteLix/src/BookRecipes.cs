/*
 * Holds recipe signatures in an encyclopedia book and looks them up by sub id or by the set of
 * ingredient uids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(menuName = "Lanravex/Books/recipes", order = 1)]
public class BookRecipes : BookEncyclopedia
{
  public SignatureRecipe getReceipeItemMatchingUid(string uid)
  {
    // Takes the first page whose sub matches, then casts; a page that is not a SignatureRecipe
    // yields null.
    return getMatchingIdentitySub(uid) as SignatureRecipe;
  }

  public bool IsRecipeExist(IEnumerable<string> ingredientsUids, out SignatureRecipe recipe)
  {
    // Returns the first page whose Matches accepts the uid set; the out value is null when none
    // does, which the bool result mirrors.
    recipe = Pages.Cast<SignatureRecipe>().FirstOrDefault(a => a.Matches(ingredientsUids));
    return recipe != null;
  }

  /// <summary>
  /// Always returns three slots, and recipes with fewer ingredients fill the rest with null: two
  /// ingredients A and B give (A, B, null).
  /// </summary>
  public (SignatureEncyclopedia, SignatureEncyclopedia, SignatureEncyclopedia) GetIngredientsOf(string recipeId)
  {
    var recipe = GetBookReceipeMatching(recipeId);
    return (recipe.ingredients[0],
            recipe.ingredients.Length > 1 ? recipe.ingredients[1] : null,
            recipe.ingredients.Length > 2 ? recipe.ingredients[2] : null);
  }

  private SignatureRecipe GetBookReceipeMatching(string recipeId)
  {
    // Array.Find returns the first page whose sub equals the id, or null when none does.
    return System.Array.Find(Pages, page => page.isSub(recipeId)) as SignatureRecipe;

  }
}
