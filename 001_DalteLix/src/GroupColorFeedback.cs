/*
 * Sets one colour on a group of sprite renderers. The list starts from the inspector. When name
 * search is enabled, build adds more: it finds a container by path under the owning BrainBase's
 * transform and walks all its descendants. Each descendant whose name contains the match string
 * and that has a SpriteRenderer is added. SetColor then writes the colour to every sprite in the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupColorFeedback : Feedback
{
    [SerializeField] List<SpriteRenderer> spritesToAffect;

    [SerializeField] bool findAdditionnalSpritesByName;
    [SerializeField, VisibleWhenBool("findAdditionnalSpritesByName", true)] string spritesContainerRelativeToRoot;
    [SerializeField, VisibleWhenBool("findAdditionnalSpritesByName", true)] string stringToMatch;

    protected override void build()
    {
        base.build();
        
        if (findAdditionnalSpritesByName)
        {
            // The path is resolved relative to the nearest BrainBase above this object, not
            // relative to this transform.
            var root = transform.GetComponentInParent<BrainBase>().transform;
            var spritesContainer = root.Find(spritesContainerRelativeToRoot);
            PopulateSpritesListRecursively(spritesToAffect, spritesContainer, stringToMatch);
        }
    }

    void PopulateSpritesListRecursively(List<SpriteRenderer> list, Transform node, string stringToLookFor)
    {
        foreach (Transform child in node)
        {
            if (child.name.Contains(stringToLookFor))
            {
                var sprite = child.GetComponent<SpriteRenderer>();
                if (sprite != null)
                {
                    list.Add(sprite);
                }
            }
            
            // Recursion also descends below children that did not match, so matches at any depth
            // are found.
            PopulateSpritesListRecursively(list, child, stringToLookFor);
        }
    }

    public void SetColor(Color color)
    {
        foreach (var sprite in spritesToAffect)
        {
            sprite.color = color;
        }
    }
}
