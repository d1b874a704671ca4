/*
 * Adds one detail panel to an item selector: on opening it is initialized, wired to this mediator,
 * emptied and shown. Each selection change hides it, fills it with the new item's title,
 * description and icon, then shows it again. Closing disposes it.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Threading;
using fwp.verbosity;

public abstract class OverlayItemDisplayer : OverlayItemSelector
{
        [Header( "UI" )]
        public DalteLix.UIComponent.UIComponentItem item;

        protected override void reactBeforeOpening()
        {
            base.reactBeforeOpening();

                item.Init();
                item.SetMediator( this ); //// will trigger events from UIC
                item.SetContent(string.Empty, string.Empty, null);
            item.Appear();
        }

        protected override void reactAfterClosing()
        {
            base.reactAfterClosing();

            item.Dispose();
        }

        protected override void OnSelectedItemChanged(DalteLix.UIComponent.UIComponentItem item)
        {
            var selectionData = item.GetContent();
            UpdateItem(selectionData).Forget();
        }

    CancellationTokenSource cts;
    private async UniTaskVoid UpdateItem((string title, string description, Sprite icon) data)
    {
        // Each new selection cancels the token handed to the previous update's hide and show calls
        // before a fresh source is made.
        cts?.Cancel();
        cts?.Dispose();

        cts = new CancellationTokenSource();
            await item.Disappear(cts.Token);

            item.SetContent(data.title, data.description, data.icon);

            item.Appear(cts.Token).Forget();
    }
}
