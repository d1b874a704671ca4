/*
 * Shows the given tiny signatures as portraits in a grid for the player to choose from. Init
 * builds one item per signature and hands them to the grid, Switch moves the grid selection to a
 * signature, and Dispose closes the grid. Items are matched by the signature's IdentitySub, which
 * Init stores as each item's id.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using DalteLix.UIComponent;
using UnityEngine;

public class SelectionUIUsingGrid : SelectionUI, IUIComponentMediator
{
    [SerializeField]
    private UIComponentGrid grid;
    [SerializeField]
    private GameObject placeholderPortrait;
    protected override void Init(IEnumerable<SignatureTiny> tinies)
    {
        List<UIComponentItem> items = new List<UIComponentItem>();
        foreach (SignatureTiny tiny in tinies)
        {
            // Uses the signature's own portrait prefab when set, else the placeholder; either
            // prefab must carry a UIComponentItem for the next line to work.
            UIComponentItem portrait = GameObject.Instantiate(tiny.portrait ? tiny.portrait : placeholderPortrait).GetComponent<UIComponentItem>();
            portrait.SetContent(tiny.IdentitySub, "", "", tiny.ui.getDefaultIcon());
            items.Add(portrait);
            // Only placeholder portraits get the signature passed to their TinyPortraitReactor,
            // and only if they have one.
            if(!tiny.portrait)
            {
                portrait.GetComponent<TinyPortraitReactor>()?.SetSignature(tiny);
            }
        }
        grid.Init();
        grid.Feed(items);
        grid.SetMediator(this);
        grid.Appear();
        grid.Select();
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.enabled = true;
        }
    }

    protected override async UniTask Dispose(CancellationToken token)
    {
        await grid.Disappear(token);
        grid.Deselect();
        grid.Dispose(); 
    }
    protected override void Switch(SignatureTiny signature)
    {
        int index = grid.FindIndex((i) => { return ((UIComponentItem)i).GetId() == signature.IdentitySub; });
        // FindIndex gives -1 when no item has that id, and the selection then stays as it is.
        if(index != -1)
        {
            grid.Select(index);
        }
    }
    void IUIComponentMediator.Notify(UIComponent sender, string eventName) {}
}
