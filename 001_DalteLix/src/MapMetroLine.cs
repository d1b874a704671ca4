/*
 * A map line that joins two endpoint signatures and holds the spline renderers drawn between them.
 * isDestination and isLink test endpoints against a signature or a pair of metro pivots, hide and
 * reveal toggle the whole object, and editor validation renames the object after its endpoints and
 * can draw debug rays to its lines and matching pivots.
 */
using UI_Spline_Renderer;
using UnityEngine;

public class MapMetroLine : TiniesObject {
    public SignatureVanguardia destinationA;
    public UISplineRenderer[] lines;
    public SignatureVanguardia destinationB;
    
    [Header("debug")]
    public bool debug_revealSetup;
    /// <summary>
    /// Uses reference equality, unlike isLink, which goes through compare.
    /// </summary>
    public bool isDestination(SignatureVanguardia sv) {
        if (destinationA == sv) { return true; }
        if (destinationB == sv) { return true; }

        return false;
    }

    /// <summary>
    /// Order-independent: each endpoint must match the signature of a or of b, so a pair given as
    /// (B, A) passes like (A, B); the first failing endpoint is logged.
    /// </summary>
    public bool isLink(MapPivotMetro a, MapPivotMetro b) {
        if (!destinationA.compare(a.vanguardiaSignature)
            && !destinationA.compare(b.vanguardiaSignature)) {
            Debug.Log("origin missmatch "+destinationA+" ? "+a.vanguardiaSignature+" & "+b.vanguardiaSignature);
            return false;
        }

        if (!destinationB.compare(a.vanguardiaSignature)
            && !destinationB.compare(b.vanguardiaSignature)) {
            Debug.Log("destination  missmatch "+destinationB+" ? "+a.vanguardiaSignature+" & "+b.vanguardiaSignature);
            return false;
        }
        
        return true;
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    public void reveal() {
        gameObject.SetActive(true);
    }

    protected override void validateInstance(bool force = false) {
        base.validateInstance(force);
        if (destinationA != null && destinationB != null) {
            // Endpoints named X and Y give the object name X__Y; the assignment is skipped when
            // the name already matches.
            var n = destinationA.name + "__" + destinationB.name;
            if (n != name) {
                name = n;
            }
        }

        if (debug_revealSetup) {
            // Reset before drawing so the flag acts as a one-shot trigger; each ray stays visible
            // for 4 seconds.
            debug_revealSetup = false;
            foreach (var line in lines) {
                Debug.DrawLine(transform.position,line.transform.position,Color.yellow,4);
            }

            foreach (var v in MapPivotMetro.getMetroPivots()) {
                if (v.vanguardiaSignature == destinationA) {
                    Debug.DrawLine(transform.position,v.transform.position,Color.green,4);
                }

                if (v.vanguardiaSignature == destinationB) {
                    Debug.DrawLine(transform.position,v.transform.position,Color.green,4);
                }
            }
        }
    }
}
