using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Permet de trouver les supports d'élévation correspondant le mieux à un besoin
/// </summary>
public class ElevationSuppliersFinder {

    /// <summary>
    /// Le cerveau qui est à l'origine de la recherche
    /// </summary>
    private BrainBase referenceBrain;

    /// <summary>
    /// Le transform du cerveau qui est à l'origine de la recherche
    /// </summary>
    private Transform reference;

    /// <summary>
    /// Constructeur
    /// </summary>
    /// <param name="referenceBrain"></param>
    public ElevationSuppliersFinder(BrainBase referenceBrain) {
        this.referenceBrain = referenceBrain;
        this.reference = referenceBrain.transform;
    }

    /// <summary>
    /// Cherche le support d'élévation le plus proche pouvant aider à atteindre la plateforme visée
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <param name="targetToReach"></param>
    /// <returns></returns>
    public IOisterElevationSupplier LookForNearestSupplierThatGoesHighEnough(float maxDistance, Vector2 targetToReach) {
        // Applies both the "below or near the brain" filter and the "reaches the target height
        // minus 3" filter.
        return LookForNearestSupplierSatisfying(maxDistance, targetToReach, true, true);
    }

    /// <summary>
    /// Cherche le support d'élévation le plus proche
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <param name="targetToReach"></param>
    /// <returns></returns>
    public IOisterElevationSupplier LookForNearestSupplier(float maxDistance, Vector2 targetToReach) {
        return LookForNearestSupplierSatisfying(maxDistance, targetToReach, true, false);
    }

    /// <summary>
    /// Cherche le support d'élévation le plus proche sans exclure ceux qui sont supposés aller vers une impasse
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <param name="targetToReach"></param>
    /// <returns></returns>
    public IOisterElevationSupplier LookForNearestUnfilteredSupplier(float maxDistance, Vector2 targetToReach) {
        // Skips the "below or near the brain" filter, so suppliers whose bottom is more than 3
        // above the brain can also be returned.
        return LookForNearestSupplierSatisfying(maxDistance, targetToReach, false, false);
    }

    /// <summary>
    /// Cherche le support d'élévation le plus proche en répondant à certains critères
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <param name="targetToReach"></param>
    /// <param name="belowOrVerticallyNearCheck"></param>
    /// <param name="goesHighEnoughCheck"></param>
    /// <returns></returns>
    private IOisterElevationSupplier LookForNearestSupplierSatisfying(float maxDistance, Vector2 targetToReach, bool belowOrVerticallyNearCheck, bool goesHighEnoughCheck) {
        var result = (IOisterElevationSupplier)null;

        // Never null as written, because GetSuppliers always returns a new list, which is empty
        // when the group is missing.
        var suppliers = this.GetSuppliers();
        if (suppliers == null) return result;

        foreach (var supplier in suppliers) {
            //Déterminé pour couper court à des calculs intensifs si un des critères n'est pas respecté
            if (
                !supplier.IsNull() && this.IsAtDistance(supplier, maxDistance)
                && this.IsBelowHeightToReach(supplier, targetToReach.y)
                && this.IsHorizontallyNearEnoughTarget(supplier, targetToReach.x, maxDistance)
                && this.ItsTopIsAboveReference(supplier)
            ) {

                //critère souvent utilisé, déterminé à part puisqu'il évince de la liste la plupart des plateformes à chaque appel
                if (belowOrVerticallyNearCheck && !this.IsBelowOrVerticallyNearReference(supplier)) continue;

                //critère souvent utilisé, déterminé à part puisqu'il évince de la liste la plupart des plateformes à chaque appel
                if (goesHighEnoughCheck && !this.GoesHighEnough(supplier, targetToReach.y)) continue;

                // Keeps whichever of the current best and this candidate lies closer to the
                // midpoint between the brain and the target, so the order of the list decides only
                // ties, which go to the newer candidate.
                result = this.GetBarycenterNearestSupplierBetween(result, supplier, targetToReach);
            }
        }

        return result;
    }

    /// <summary>
    /// Retourne les supports d'élévation existants
    /// </summary>
    /// <returns></returns>
    private List<IOisterElevationSupplier> GetSuppliers() {
        var suppliers = new List<IOisterElevationSupplier>();

        var suppliersInFacebook = TinyFacebook.getGroup<IOisterElevationSupplier>();
        if (suppliersInFacebook != null) suppliers.AddRange(suppliersInFacebook);

        return suppliers;
	}

    //Méthodes sélectionnant seulement les supports d'élévation "pertinents"

    /// <summary>
    /// Y a-t'il le support d'élévation à une certaine distance du cerveau de référence
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <returns></returns>
    private bool IsAtDistance(IOisterElevationSupplier supplier, float maxDistance) {
        if (supplier.IsNull()) return false;
        // Uses the supplier's whole bounds against a circle of radius maxDistance, so a large
        // supplier counts as near even when its bottom point is far.
        return supplier.Bounds.IntersectCircle(this.reference.position, maxDistance);
    }

    /// <summary>
    /// La plateforme visée est-elle au-dessus du support d'élévation
    /// </summary>
    /// <param name="targetHeight"></param>
    /// <returns></returns>
    private bool IsBelowHeightToReach(IOisterElevationSupplier supplier, float targetHeight) {
        if (supplier.IsNull()) return false;
        //+x permet d'exclure les plateformes dont le top est légèrement en dessous sans quoi des problèmes d'atteignabilité peuvent rester non traités
        return supplier.BottomPosition.y <= targetHeight + 3;
    }

    /// <summary>
    /// Le support est-il horizontalement au plus proche du barycentre (x) entre la cible à atteindre et le cerveau de référence
    /// </summary>
    /// <param name="targetXPos"></param>
    /// <returns></returns>
    private bool IsHorizontallyNearEnoughTarget(IOisterElevationSupplier supplier, float targetXPos, float maxDistance) {
        if (supplier.IsNull()) return false;
        // Midpoint in x of the brain and the target; with the brain at x = 0 and the target at x =
        // 10 it is 5, and with maxDistance 6 suppliers whose bottom x is in [-1, 11] pass.
        var targetXBarycenter = Mathf.Lerp(this.reference.position.x, targetXPos, 0.5f);
        var distanceFromSupplierToBarycenter = Mathf.Abs(supplier.BottomPosition.x - targetXBarycenter);
        return distanceFromSupplierToBarycenter <= maxDistance;
    }

    /// <summary>
    /// Le sommet du support est-il au moins à 2 de hauteur pour le cercveau de référence
    /// </summary>
    /// <returns></returns>
    private bool ItsTopIsAboveReference(IOisterElevationSupplier supplier) {
        if (supplier.IsNull()) return false;
        // Reachable height is asked for this brain specifically, so the same supplier can pass for
        // one brain and fail for another.
        return supplier.ComputeReachableHeightFor(this.referenceBrain) >= this.reference.position.y + 2;
    }

    /// <summary>
    /// Le support est-il à une hauteur proche ou inférieure à celle du cerveau de référence
    /// </summary>
    /// <param name="supplier"></param>
    /// <returns></returns>
    private bool IsBelowOrVerticallyNearReference(IOisterElevationSupplier supplier) {
        // Example: with the brain at y = 5, a supplier whose bottom is at 8 passes and one at 8.5
        // is rejected.
        return supplier.BottomPosition.y - 3 <= this.reference.position.y;
    }

    /// <summary>
    /// Le supports d'élévation "top" est-il à une certaine hauteur pour qu'on puisse atteindre la cible
    /// </summary>
    /// <param name="supplier"></param>
    /// <param name="targetHeight">hauteur à atteindre</param>
    /// <returns></returns>
    private bool GoesHighEnough(IOisterElevationSupplier supplier, float targetHeight) {
        // Example: a target at y = 12 accepts any supplier whose reachable height is 9 or more.
        return supplier.ComputeReachableHeightFor(this.referenceBrain) >= (targetHeight - 3);
    }

    /// <summary>
    /// Obtient la plateforme la plus proche du barycentre le long de l'axe des X des deux plateformes
    /// </summary>
    /// <param name="targetToReach"></param>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private IOisterElevationSupplier GetBarycenterNearestSupplierBetween(IOisterElevationSupplier a, IOisterElevationSupplier b, Vector2 targetToReach) {
        //si l'un n'existe pas, renvoyer l'autre
        if (a == null) return b;
        if (b == null) return a;
        //les deux existent
        var aDistance = SupplierSquaredDistanceFromBarycenter(a, targetToReach);
        var bDistance = SupplierSquaredDistanceFromBarycenter(b, targetToReach);
        // On equal distances b wins, so the candidate checked later replaces the current best.
        return (aDistance < bDistance) ? a : b;
    }

    /// <summary>
    /// Obtient le distance de la plateforme au barycentre
    /// </summary>
    /// <param name="supplier"></param>
    /// <param name="targetToReach"></param>
    /// <returns></returns>
    private float SupplierSquaredDistanceFromBarycenter(IOisterElevationSupplier supplier, Vector2 targetToReach) {
        // The same midpoint is recomputed for every comparison; it depends only on the brain
        // position and the target.
        var barycenter = Vector2.Lerp(this.reference.position, targetToReach, 0.5f);
        // ClosestPoint on the bounds gives zero distance when the midpoint is inside the supplier.
        var oistersBarycenterDistance = barycenter - (Vector2)supplier.Bounds.ClosestPoint(barycenter);
        var oisterBarycenterSqrDistance = oistersBarycenterDistance.sqrMagnitude;
        return oisterBarycenterSqrDistance;
    }

}
