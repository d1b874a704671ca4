/*
 * Icon layer that re-evaluates every active hint icon under it when the map opens. It collects the
 * hints automatically when its list is empty.
 */
using DalteLix.Map;
using UnityEngine;

public class MapLayerReveal : IconsMapLayer {
    [SerializeField] bool _validateHints;
    [SerializeField] MapHint[] hints;

    protected override void OnValidate() {
        base.OnValidate();

        // The toggle acts as a one-shot editor button: it is cleared and the hints are fetched
        // again.
        if (_validateHints || hints == null || hints.Length == 0 || hints[0] == null) {
            _validateHints = false;
            fetchHints();
        }
    }

    public override void Init(Map map, Matrix4x4 worldToMapMatrix, Vector2 mapSize) {
        base.Init(map, worldToMapMatrix, mapSize);
        if (hints == null || hints.Length == 0 || hints[0] == null) {
            fetchHints();
        }
    }
    void fetchHints() {
        // Includes inactive children only while playing; in the editor only active hints are
        // gathered.
        hints = GetComponentsInChildren<MapHint>(Application.isPlaying);
    }

    public override void OnMapOpening() {
        Debug.Log("[tiny] layer.reveal : " + this, this);
        base.OnMapOpening();

        if(hints != null) {
            Debug.Log("hints x" + hints.Length);
            foreach (var icon in hints) {
                // Hints whose own GameObject is inactive keep their last state.
                if (icon == null || !icon.gameObject.activeSelf) { continue; }
                icon.evalPresence();
            }
        }
    }
}
