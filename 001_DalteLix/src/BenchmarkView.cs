/*
 * Counts scene components used for sprite display and how many of them are enabled. refreshAtlas
 * finds every BrainCritterTiny, SpriteSkin and SpriteResolver, inactive objects included, and
 * wraps each in an AtlasElement that also records its BrainBase, OisterBase or Animator ancestor.
 * refreshAssocs then builds one AtlasGroup per type, holding the matching elements with their
 * total and enabled counts. generateSubAtlas can further split one group's elements by that
 * recorded ancestor. The constructor runs the full refresh, so a new view already holds scan
 * results.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.U2D.Animation;
using System.Linq;



/**
    AtlasGroup
        - SpriteResolver
            - ElementAtlas

        - SpriteSkin
            - ElementAtlas

    MonoBehaviours
        - OisterBase (shell)
            - Animator
                - ElementAtlas
        - BrainCritterTiny
            - PartAnimator
                - MotionalAnimator
                    - Animator
                        - ElementAtlas
*/

public class BenchmarkView
{

    public bool skip_inactive;

    public List<AtlasElement> atlas;
    public List<AtlasGroup> assocs;

    public Dictionary<Component, SubAtlasElement> subAtlas;

    public BenchmarkView()
    {
        refresh();
    }

    public string stringify() {
        var output = "[benchmark]";
        output += "\n atlas x" + atlas.Count;

        if(assocs == null){
            output += "\n no assocs";
            return output;
        }
        output += "\n assocs x"+assocs.Count;
        foreach (var a in assocs)
        {
            output += "\n"+a.stringify();
        }
        return output;
    }

    /// <summary>
    /// Linear search with exact type equality; returns null when no group has that type.
    /// </summary>
    public AtlasGroup getAssocByType(System.Type t) {
        for (int i = 0; i < assocs.Count; i++)
        {
            if(assocs[i].elementType == t)  {
                return assocs[i];
            }
        }
        return null;
    }
    
    // to call one time
    public void refresh()
    {
        refreshAtlas();
        Debug.Log("found x"+atlas.Count+" candidates");
        refreshAssocs();
        Debug.Log("found x"+assocs.Count+" assocs");
    }

    // to refresh after changes in game hierarchy
    public void refreshAtlas() {
        if(atlas == null) {
            atlas = new List<AtlasElement>();
        }
        // The list is cleared and rebuilt, so the previous scan's elements stay reachable only
        // through groups that have not been refreshed since.
        atlas.Clear();

        for (int i = 0; i < COMPAT_TYPES.Length; i++) {
            var t = COMPAT_TYPES[i];
            var atl = seekElements(t);
            if(atl!=null) atlas.AddRange(atl);
        }
    }
    
    public void refreshAssocs(){

        if(assocs == null) {
            assocs = new List<AtlasGroup>();
        }

        // With an empty atlas, the existing groups keep their earlier elements and counts.
        if(atlas.Count <= 0) {
            Debug.LogWarning("can't create assoc with empty atlas");
            return; 
        }

        List<Type> types = new List<Type>();
        types.AddRange(COMPAT_TYPES);

        for (int i = 0; i < types.Count; i++)
        {
            var t = types[i];
            var assoc = getAssocByType(t);
            // Groups are reused by type, so references held to an AtlasGroup stay valid across
            // refreshes.
            if (assoc == null) {
                assoc = new AtlasGroup(t);
                assocs.Add(assoc);
            }
            assoc.refresh(atlas);
        }
    }
    /// <summary>
    /// This order sets the order of atlas entries and of newly created groups.
    /// </summary>
    public static readonly Type[] COMPAT_TYPES = new Type[] {
        typeof(BrainCritterTiny),
        typeof(SpriteSkin),
        typeof(SpriteResolver)
    };

    public void refreshOfType(Type t) {
        // The whole atlas is rescanned but only the group for t is rebuilt; the other groups still
        // point at the previous scan's elements.
        refreshAtlas();
        var assc = getAssocByType(t);
        if(assc == null) {
            return;
        };
        assc.refresh(atlas);
    }

    public AtlasElement[] seekElements(Type t)
    {
        // FindObjectsSortMode.None gives no defined order, so element order can differ between
        // scans.
        var subs = GameObject.FindObjectsByType(t, FindObjectsInactive.Include, FindObjectsSortMode.None);

        var output = new List<AtlasElement>();

        foreach (var sp in subs)
        {
            AtlasElement a = new();
            a.assignOwner(sp as Component);
            output.Add(a);
        }
        return output.ToArray();
    }

    public void generateSubAtlas(Type elmtType) {
        AtlasGroup asc = getAssocByType(elmtType);
        // An unknown type clears subAtlas rather than keeping a result built for a different type.
        if(asc == null) {
            subAtlas = null;
            return;
        }
        generateSubAtlas(asc.elements);
    }

    void generateSubAtlas(AtlasElement[] elmts) {
        // fetch parents availables
        var parents = new List<Component>();
        // Collects distinct parents. A null parent is collected once here but skipped below.
        for (int i = 0; i < elmts.Length; i++)
        {
            var cmp = elmts[i].parent;
            if(!parents.Contains(cmp)) {
                parents.Add(cmp);
            }
        }

        // A new dictionary replaces subAtlas each time, so per-entry state such as ed_fold starts
        // over.
        var extra = new Dictionary<Component, SubAtlasElement>();
        foreach (var parent in parents)
        {
            if(parent == null) continue;
            var sae = new SubAtlasElement();
            sae.elmts = new List<AtlasElement>();
            extra.Add(parent, sae);
        }

        foreach (var el in elmts)
        {
            // Elements with no recorded parent are left out of every sub-group. For example, five
            // SpriteSkin elements, three under one brain and two under one Animator, give two
            // entries with totals 3 and 2.
            if(el.parent == null) continue;
            extra[el.parent].elmts.Add(el);
        }

        // refresh each SAE
        foreach (var kp in extra)
        {
            kp.Value.refresh();
        }

        subAtlas= extra;
    }

}

public class AtlasGroup {
    public Type elementType;
    public AtlasElement[] elements;

    public int total;
    public int active;

    public AtlasGroup(Type elementType)
    {
        this.elementType = elementType;
    }


    public void refresh(List<AtlasElement> allElements)
    {
        var list = new List<AtlasElement>();

        for (int i = 0; i < allElements.Count; i++)
        {
            // Matches the exact runtime type of either the owner or the parent. A SpriteSkin whose
            // recorded parent is a BrainCritterTiny therefore lands in both the SpriteSkin group
            // and the BrainCritterTiny group.
            if(allElements[i].isCompatibleType(elementType)) {
                list.Add(allElements[i]);
            }
        }

        this.elements = list.ToArray();

        // When nothing matches, total and active keep their values from the previous refresh.
        if (elements.Length == 0)
        {
            Debug.LogWarning(string.Format("[{0}] no elements when refreshing ?", elementType));
            return;
        }
        total = elements.Length;
        active = 0;
        for (int i = 0; i < elements.Length; i++)
        {
            // enabled is the component's own flag, so an enabled component on an inactive
            // GameObject still counts as active. Owners that are not Behaviours add to total only.
            var mono = elements[i].owner as Behaviour;
            if (mono == null) continue;
            var act = mono.enabled;
            active += act ? 1 : 0;
        }
    }

    public string stringify() {
        return elementType.ToString() + " , subs x" + total + " , active x" + active;
    }

}

public class SubAtlasElement {
    public bool ed_fold;
    public List<AtlasElement> elmts;
    public int total;
    public int active;

    public void refresh() {

        // elmts must be assigned first; generateSubAtlas does this before calling here.
        if (elmts.Count <= 0) {
            Debug.LogWarning("no elements when refreshing ?");
            return;
        }
        total = elmts.Count;
        active = 0;
        for (int i = 0; i < elmts.Count; i++) {
            var mono = elmts[i].owner as Behaviour;
            if (mono == null) continue;
            var act = mono.enabled;
            active += act ? 1 : 0;
        }
    }

    public string stringify(string prefix) {
        return prefix + " , subs x" + total + " , active x" + active;
    }
}

public class AtlasElement {
    // examples: Brain, ...
    public Component parent;
    public Component owner;
    public static readonly Type[] PARENT_TYPES = new Type[] {
        typeof(BrainBase),
        typeof(OisterBase),
        typeof(Animator)
    };


    public bool isCompatibleType(Type compareType) {

        // Exact type comparison, so a subclass of compareType does not match. owner must be
        // non-null.
        if(parent != null && parent.GetType() == compareType) {
            return true;
        }
        if (owner.GetType() == compareType) {
            return true;
        }
        return false;
    }

    public void assignOwner(Component owner)
    {
        this.owner = owner;
        parent = seekParent();
    }

    /// <summary>
    /// PARENT_TYPES are tried in order, so a BrainBase anywhere up the hierarchy wins over a nearer
    /// Animator. GetComponentInParent starts at the owner's own object and, with true, also
    /// searches inactive objects.
    /// </summary>
    Component seekParent() {
        var current = owner.transform;
        for (int i = 0; i < PARENT_TYPES.Length; i++)
        {
            var cmp = current.GetComponentInParent(PARENT_TYPES[i], true);
            if(cmp != null) {
                return cmp;
            }
        }
        return null;
    }
}
