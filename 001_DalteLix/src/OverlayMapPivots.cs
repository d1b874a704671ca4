/*
 * Base for maps made of linked pivots navigated by stick punches. A clear push picks the best
 * pivot in that direction, first among the selected pivot's neighbours with a wide, short-range
 * cone, then among all pivots with a narrow, long-range cone, and moves the cursor onto it.
 * Further punches are ignored until the stick returns to rest. Confirming checks that the selected
 * pivot has a target, is selectable and isn't disabled before a subclass decides what the
 * destination does.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class OverlayMapPivots : TiniesOverlay {
    [SerializeField] private PivotsData[] pivots;
    public PivotsData startPivot;

    /// <summary>
    /// Minimum stick magnitude, both for a punch to count and for cleanJoyDirection to report any
    /// direction.
    /// </summary>
    private const float joyValidThreshold = 0.88f;

    [Header("detection angles")]
    [Tooltip("allowed precision angle when checking close links")]
    [SerializeField] private Vector2 angleClose = new Vector2(35, 500);
    [Tooltip("allowed precision angle when checking far links")]
    [SerializeField] private Vector2 angleFar = new Vector2(25, 1000);

    [SerializeField, ReadOnly]
    private PivotsData selectedPivot;

    [SerializeField] private GameObject cursor;

    private Vector2 buffPunch;

    /// <summary>
    /// Set after a successful selection and cleared only when the stick reads exactly zero, so one
    /// push moves the selection once.
    /// </summary>
    private bool _punchLock;

    public override bool isVerbose => base.isVerbose || Terbosity.IsToggled(TerbositySection.map);

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();

        refreshPivots();
        if (startPivot != null) {
            forceSelection(startPivot);
        }
    }

    protected virtual void refreshPivots() {
        foreach (var pivotsData in pivots) {
            pivotsData.refresh();
        }
    }

    public override bool isAbsorb() => true;

    protected override void validate() {
        base.validate();
        if (pivots == null) {
            cmRefreshPivots();
        }
    }

    [ContextMenu("force refresh pivots")]
    private void cmRefreshPivots() {
        pivots = GetComponentsInChildren<PivotsData>();
    }

    protected List<T> getPivots<T>() where T : PivotsData {
        var res = new List<T>();
        foreach (var t in pivots) {
            if (t is T tpivot) {
                res.Add(tpivot);
            }
        }

        return res;
    }

    protected override bool pressedValid() {
        if (!selectedPivot.hasTarget()) {
            Debug.LogWarning("pivot : " + selectedPivot + " has no target ; can't validate", this);
            Debug.LogWarning("incarnation ? unlock zone is not properly setup");
            return false;
        }

        if (!selectedPivot.isSelectable()) {
            Debug.LogWarning("can't navigate to destination, no data setup there", this);
            return false;
        }

        if (selectedPivot.isDisabled()) {
            Debug.LogWarning("can't navigate to destination : disabled", this);
            return false;
        }

        // A subclass returning false passes the press to the base handler.
        return onDestinationValidation(selectedPivot) ? true : base.pressedValid();
    }

    protected abstract bool onDestinationValidation(PivotsData pivot);

    private Vector2 cleanJoyDirection(Vector2 direction) {
        if (direction.magnitude < joyValidThreshold) {
            return Vector2.zero;
        }

        const float poketecValid = .44f;

        var res = Vector2.zero;
        // Each axis snaps to -1 or 1 beyond 0.44, else to 0. Example: (0.9, 0.3) has magnitude
        // about 0.95, above 0.88, and yields (1, 0), while (0.7, 0.7) yields the diagonal (1, 1).
        if (Mathf.Abs(direction.x) > poketecValid) {
            res.x = direction.x > 0 ? 1 : direction.x < 0 ? -1 : 0;
        }

        if (Mathf.Abs(direction.y) > poketecValid) {
            res.y = direction.y > 0 ? 1 : direction.y < 0 ? -1 : 0;
        }

        return res;
    }

    protected override void inputStick(InputJoystickSide joy, Vector2 direction) {
        base.inputStick(joy, direction);
        if (joy != InputJoystickSide.LEFT) {
            return;
        }

        if (direction.magnitude < joyValidThreshold) {
            // A weak but nonzero reading leaves the lock and the buffered direction as they are.
            if (direction.sqrMagnitude == 0) {
                _punchLock = false;
                buffPunch = Vector2.zero;
            }

            return;
        }

        if (_punchLock) {
            return;
        }

        var dirClean = cleanJoyDirection(direction);
        if (dirClean.sqrMagnitude <= 0) {
            logw("stick magn too small");
            return;
        }

        // Matters when the last punch found no pivot: the lock stays off, and this stops the same
        // direction from searching again until the stick rests.
        if (dirClean == buffPunch) {
            logw("same as buffed");
            return;
        }

        buffPunch = dirClean;
        solvePunchDirection(dirClean);
    }

    private void solvePunchDirection(Vector2 newDirection) {
        var pivot = getPivotInOriginNeighboursDirection(selectedPivot, newDirection);
        // Falls back to the far search over every pivot when no neighbour lies in the close cone.
        if (pivot == null) {
            pivot = getPivotInGeneralDirection(selectedPivot, newDirection);
        }

        if (pivot == null) {
            logw("nothing found in that direction");
            return;
        }

        log("selecting : " + pivot, pivot);
        forceSelection(pivot);
        _punchLock = true;
    }

    private PivotsData getPivotInGeneralDirection(PivotsData from, Vector2 direction) {
        return getPivotInDirection(from, direction, angleFar, pivots);
    }

    private PivotsData getPivotInOriginNeighboursDirection(PivotsData from, Vector2 direction) {
        return getPivotInDirection(from, direction, angleClose);
    }

    private PivotsData getPivotInDirection(PivotsData from, Vector2 direction, Vector2 angleBalancing, PivotsData[] pool = null) {
        if (pool == null) {
            // Without a pool only the origin's own neighbours are searched.
            pool = from.others;
        }

        var angleLowest = float.PositiveInfinity;
        PivotsData validTarget = null;
        var fromPos = (Vector2)from.transform.position;
        Debug.DrawLine(fromPos, fromPos + direction * 200, Color.magenta, 1f);
        foreach (var pivot in pool) {
            if (pivot == null || pivot == from || !pivot.isSelectable()) {
                continue;
            }

            var intention = (Vector2) pivot.transform.position - fromPos;
            var distOk = intention.magnitude < angleBalancing.y;
            log("angle.distance?" + distOk + " dst?" + intention.magnitude + "/max:" + angleBalancing.y + " => " + pivot.name, pivot);
            if (!distOk) {
                continue;
            }

            var angle = Vector2.Angle(direction, intention.normalized);
            var absAngle = Mathf.Abs(angle);
            var angleValid = absAngle < angleBalancing.x;
            log("from:" + from + " to:" + pivot);
            Debug.DrawLine(fromPos, pivot.transform.position, angleValid ? Color.green : Color.red, 1f);
            log("angle.valid?" + angleValid + " °" + angle + "/max:" + angleBalancing.x);

            if (!angleValid) {
                // min angle required
                continue;
            }

            // The candidate closest in angle wins. Example: with direction (1, 0) and angleClose,
            // a pivot 100 right and 20 up is about 102 away, under 500, at about 11.3 degrees,
            // under 35, so it qualifies.
            if (absAngle < angleLowest) {
                angleLowest = absAngle;
                validTarget = pivot;
            }
        }

        return validTarget;
    }

    protected void forceSelection(PivotsData pivot) {
        if (this.selectedPivot == pivot) {
            return;
        }

        this.selectedPivot = pivot;
        // Parenting the cursor to the pivot and zeroing its local position places it on the pivot
        // and keeps it there.
        cursor.transform.SetParent(this.selectedPivot.transform);
        cursor.transform.localPosition = Vector3.zero;
        log($"selected destination : <b>{this.selectedPivot}</b>", selectedPivot);
    }

    public override string stringify() {
        var res = base.stringify() + "\nselection : " + selectedPivot.name;
        // Lists each neighbour of the selection with its unlocked state.
        foreach (var other in selectedPivot.others) {
            res += "\n " + other.name + "?" + other.isUnlocked();
        }

        return res;
    }
}
