/*
 * A QTE module that executes every configured ticout when the QTE launches, after the base launch
 * handling.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;

using DalteLix.Tico;

[System.Serializable]
public class OnLaunchTicoutsQTEModule : QTEModule
{
    [SerializeReference,SubclassSelector]
    public Ticout[] ticouts;
    
    public override void OnLaunch(QTE qte)
    {
        base.OnLaunch(qte);
        TicoUtility.ExecuteAll(ticouts);
    }
}
