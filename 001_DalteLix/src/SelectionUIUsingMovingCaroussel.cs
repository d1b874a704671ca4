/*
 * Shows the given tiny signatures as portraits on a fixed-size carousel. Init instantiates the
 * portrait prefab once per signature and feeds the items with a factory the carousel can call to
 * clone further items from a cell's content. It then sets this object as mediator and shows and
 * selects the carousel. Switch scrolls by the offset from the current selection to the item whose
 * id is the signature's IdentitySub, and Dispose waits for the carousel to disappear before
 * deselecting and disposing it.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Threading;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public class SelectionUIUsingMovingCaroussel : SelectionUI, IUIComponentMediator
{
    [SerializeField]
    private UIComponentFixedSizeCaroussel caroussel;
    [SerializeField]
    private UIComponentFixedSizeCarousselItem portraitPrefab;

    protected override void Init(IEnumerable<SignatureTiny> tinies)
    {
        List<UIComponentFixedSizeCarousselItem> items = new List<UIComponentFixedSizeCarousselItem>();
        foreach (SignatureTiny tiny in tinies)
        {
            UIComponentFixedSizeCarousselItem portrait = GameObject.Instantiate(portraitPrefab);
            portrait.content.SetContent(tiny.IdentitySub, "", "", tiny.ui.getDefaultIcon());
            items.Add(portrait);
        }
        caroussel.Init();
        caroussel.Feed(items, (cell) =>
        {
            UIComponentFixedSizeCarousselItem item = GameObject.Instantiate(portraitPrefab);
            item.content.SetContent(cell.content);
            return item;
        });
        caroussel.SetMediator(this);
        caroussel.Appear();
        caroussel.Select();
    }

    protected override async UniTask Dispose(CancellationToken token)
    {
        await caroussel.Disappear(token);
        caroussel.Deselect();
        caroussel.Dispose();
    }
    protected override void Switch(SignatureTiny signature)
    {
        int index = caroussel.FindOffsetFromSelected((i) => { return i.content.GetId() == signature.IdentitySub; });
        caroussel.Move(index);
    }
    void IUIComponentMediator.Notify(UIComponent sender, string eventName) { }
}
