/*
 * Tracks whether a set of UI-layer conditions all hold, showing their UI while any of them fails
 * and hiding it once all of them hold.
 */
using UnityEngine;

[System.Serializable]
public class TicondsWrapper
{
    [SerializeReference, SubclassSelectorAttribute] public TicondUiLayer[] ticonds;

    private bool? _state;

    public void reset()
    {
        // Clearing the state makes the next eval apply visibility again.
        hideAll();
        _state = null;
    }

    private void hideAll()
    {
        for(int i = 0; i < ticonds.Length; i++)
        {
            ticonds[i].recycle();
        }
    }

    public void showAll()
    {
        for(int i = 0; i < ticonds.Length; i++)
        {
            ticonds[i].primeUi();
        }
    }

    public bool eval()
    {
        bool isSatis = EvalSatisfaction();

        if (!_state.HasValue) {
            // Seeded with the opposite of the result, so the first eval after creation or reset
            // always shows or hides the UI, even when nothing has changed.
            _state = !isSatis;
        }
        if(_state!=isSatis) {
            _state = isSatis;
            if(!isSatis) {
                showAll();
            }
            else {
                hideAll();
            }
        }

        return isSatis;
    }

    public bool EvalSatisfaction() {
        for(int i = 0; i < ticonds.Length; i++) {
            if(!ticonds[i].IsSatisfied()) {
                return false;
            }
        }

        return true;
    }
}
