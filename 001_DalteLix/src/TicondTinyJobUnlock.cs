/*
 * Condition met as soon as any tiny signature in the encyclopedia has the given job; it fails when
 * none matches.
 */
using UnityEngine;
using TMPro;
using System;
using DalteLix.Tico;

[System.Serializable]
public class TicondTinyJobUnlock : Ticond
{
    public string job;

    protected sealed override bool Satisfied()
    {
        foreach (var s in Encyclopedia.Instance.GetSignatures<SignatureTiny>())
        {
            if (s.isJob(job))
            {
                return true;
            }
        }

        return false;
    }
}
