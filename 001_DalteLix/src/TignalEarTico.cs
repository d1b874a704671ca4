/*
 * Timeline ear that forwards execution and onDone to one Ticout.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


public class TignalEarTico : TignalEar
{
    [SerializeReference][SubclassSelector]
	public Ticout tico;
    protected override void Execute(Action onDone)
	{
		tico.Execute(onDone);
    }
}
