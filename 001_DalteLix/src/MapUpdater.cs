/*
 * Follows the selected character on the map. Whenever its position changes, the base layer reveals
 * fog around it within discoveryRadius and the player layer moves the cursor there. Update stays
 * disabled until the selector exists and the selection handler is attached.
 */
using System.Collections;
using DalteLix.Map;
using UnityEngine;

public class MapUpdater : TiniesAtom {
    [SerializeField] BaseMapLayer   baseLayer;
    [SerializeField] PlayerMapLayer playerLayer;
    [SerializeField, Min(0)] float  discoveryRadius = 10f;

    BrainBase cursor;
    Vector2 _cursorPosition = default;

    IEnumerator Start() {
        // Keeps Update off while waiting for the selector.
        this.enabled = false;
        if (baseLayer == null) { baseLayer = Map.instance.GetLayerOfType<BaseMapLayer>(); }
        if (playerLayer == null) { playerLayer = Map.instance.GetLayerOfType<PlayerMapLayer>(); }

        yield return new WaitUntil(() => TinySelector.instance != null);

        TinySelector.instance.onSelectionChanged += reactSelectionChanged;
        this.enabled = true;
    }
    protected override void onDestroy() {
        base.onDestroy();
        if(TinySelector.instance != null) {
            TinySelector.instance.onSelectionChanged -= reactSelectionChanged;
        }
    }
    void reactSelectionChanged(ISelectable select) {
        // Only BrainBase selections move the cursor; other selections keep the previous one.
        if (select is BrainBase brain) {
            Debug.Log("map.selection.cursor\t\tchanged to : " + brain.name, brain);
            cursor = brain;
        }
    }


    void Update() {
        if (cursor == null) { return; }
        // Reveals only on movement, compared with the position cached at the last reveal.
        if (_cursorPosition != cursor.position) {
            baseLayer  ?.RevealAt(cursor.position, discoveryRadius);
            playerLayer?.MovePlayerCursorTo(cursor.position);

            _cursorPosition = cursor.position;
        }
    }
}
