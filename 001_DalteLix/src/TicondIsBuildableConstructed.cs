/*
 * Condition on buildable signatures, taken from the liflet pages when a liflet is set and
 * otherwise from the buildables array. Any mode needs one of them constructed, and all mode needs
 * each one; entries that are not buildables are skipped.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondIsBuildableConstructed : Ticond {
    public LifletSignatures liflet;
    public SignatureBuildable[] buildables;
    public bool any;

    protected sealed override bool Satisfied() {

        DataSignature[] list;

        if (liflet == null) {
            list = buildables;
        }
        else {
            list = liflet.Pages;
        }

        //Attention si il n'y a pas d'item dans le buildables/bookbuildables le bouton ne s'actif jamais.
        if (list == null) {
            return false;
        }
        foreach (var need in list)
        {

            var asBuildable = need as SignatureBuildable;
            if ( asBuildable != null ) {
                var build = asBuildable.IsConstructed;
                if (any && build)
                {
                    return true;
                }
                if (!any && !build){
                    return false;
                }
            }
        }
        // No early return was taken: any mode found none constructed and fails, and all mode found
        // none missing and passes.
        return !any;
    }
}
