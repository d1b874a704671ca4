/*
 * Samples the target's position every 0.2 s of frame time into a rolling list of at most 20
 * points. Samples closer than 0.1 to the previous one are skipped. Callers get the list as an
 * array, and it is cleared when the state exits.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetPositionRecorderAI : MachinaState {

    public Transform target { get; set; }

    float recordCooldown;
    List<Vector2> positions;

    const float RECORD_COOLDOWN_DURATION = 0.2f;
    const float MIN_DISTANCE_BETWEEN_TWO_RECORDS = .1f;
    const int MAX_POSITIONS_NUMBER = 20;

    #region INIT

    public TargetPositionRecorderAI() {
        positions = new List<Vector2>();
    }

    public override void OnEnter() {
        base.OnEnter();

        // A zero cooldown records on the first frame after entering.
        recordCooldown = 0f;
    }
    public override void OnExit() {
        base.OnExit();

        positions.Clear();
    }

    #endregion

    #region GETTERS

    public Vector2[] GetRecordedPositions() {
        // ToArray returns a new array, so callers cannot change the recorded list.
        return positions.ToArray();
    }

    #endregion

    public override void UpdateMasta(float dt) {
        base.UpdateMasta(dt);

        recordCooldown -= dt;

        if (TimeToRecord()) {
            RecordTargetPosition();
            // The cooldown restarts even when the sample was skipped as too close, so the next
            // check is 0.2 s later.
            recordCooldown = RECORD_COOLDOWN_DURATION;
        }
    }

    #region TIME TO RECORD

    bool TimeToRecord() {
        return recordCooldown <= 0f;
    }

    #endregion

    #region RECORD

    void RecordTargetPosition() {
        if (IsTooCloseFromPreviousRecord()) { return; }

        // The 3D Transform position converts implicitly to Vector2, dropping z.
        positions.Add(target.position);

        // Adding and then trimming keeps the newest 20; the 21st add drops the oldest.
        if (positions.Count > MAX_POSITIONS_NUMBER) { positions.RemoveAt(0); }
    }
    bool IsTooCloseFromPreviousRecord() {
        if (positions.Count == 0) { return false; }

        return Vector2.Distance(target.position, GetLastRecord()) < MIN_DISTANCE_BETWEEN_TWO_RECORDS;
    }

    Vector2 GetLastRecord() {
        return positions[positions.Count - 1];
    }

    #endregion

}
