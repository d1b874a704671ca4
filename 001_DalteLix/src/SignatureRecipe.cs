using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/recipe", order = 1)]
public class SignatureRecipe : SignatureEncyclopedia
{
    [Header("ingredients")]
    public SignatureEncyclopedia[] ingredients;

    public SignatureKitchen kitchen;

    /// <summary>
    /// check if the recipe match the ingredientUIds
    /// </summary>
    public bool Matches(IEnumerable<string> ingredientsUids)
    {
        // Every ingredient's IdentitySub must appear among the uids. Extra uids are ignored, and
        // the uids are enumerated once per ingredient. Deprecated or empty recipes never match.
        if (IsDeprecated) return false;
        if (ingredients.Length==0) return false;
        foreach (var ingredientSignature in ingredients)
        {
            bool matchFound = false;
            foreach (string uid in ingredientsUids)
            {
                if (ingredientSignature.IdentitySub == uid)
                {
                    matchFound = true;
                }
            }
            // unmatched ingredient found
            if (!matchFound)
                return false;
        }
        return true;
    }

    /// <summary>
    /// check if current recipe is in encyclopedia
    /// </summary>
    public bool IsSolved()
    {
        return Encyclopedia.Instance.Contains(this);
    }
    
    /// <summary>
    /// check if all ingredients are unlocked, but not the recipe itself.
    /// </summary>
    public bool IsSolvable()
    {
        // True only when the recipe is not deprecated, has ingredients, is still locked itself,
        // and has every ingredient unlocked. An empty ingredient list also logs an error.
        if (IsDeprecated) return false;
        if (ingredients.Length==0)
        {
            Debug.LogError($"recipe:{identity} has NO ingredients ?", this);
            return false;
        }
        if (SaveViewEncyclopedia.IsUnlocked(this))
            return false;

        foreach (var ingredientSignature in ingredients)
        {
            if (!SaveViewEncyclopedia.IsUnlocked(ingredientSignature))
                return false;
        }
            
        return true;
    }
}
