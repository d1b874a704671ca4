/*
 * Base for UI-anchored conditions: primeUi lazily takes a conditions widget from the shared
 * factory and places it one unit above the anchor. recycle hands the widget back and clears the
 * reference.
 */
using System;
using UnityEngine;
using DalteLix.Tico;

[Serializable]
public abstract class TicondUiLayer : Ticond
{
    UiConditions uiConds;

    public abstract Vector2 getUiAlignPosition();
    public void primeUi()
    {
        if (uiConds == null) {
            uiConds = CommonUiMgr.instance.conditionsFactory.GetProduct();
        }

        uiConds.feedSingle(this, getUiAlignPosition() + Vector2.up);
    }

    public void recycle() {
        if (uiConds != null)
        {
            CommonUiMgr.instance.conditionsFactory.Recycle(uiConds);
            uiConds = null;
        }
    }
}
