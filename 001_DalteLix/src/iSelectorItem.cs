/*
 * Contract for selectable items exposing their data signature and UI data.
 */
using UnityEngine;

public interface iSelectorItem
{

    DataSignature getSignature();
    SignatureUi getUiData();
}
