/*
 * Visual condition that counts unlocked tinies against the required count; the visual shows the
 * count as a fraction beside a souche icon.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class TicondTiniesUnlockCount : TicondVisual {
    public LifletSignatures lifletTiniesPool;
    public int requiredCount;

    protected override bool Satisfied() {
        return UnlockedTiniesCount() >= requiredCount;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // The visual counts again instead of reusing a value from the last check.
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("souche").AddFraction(UnlockedTiniesCount(), requiredCount).Get();
    }

    private int UnlockedTiniesCount() {

        int count = 0;

        // With a pool liflet, only its encyclopedia signatures found in the encyclopedia count;
        // without one, every tiny signature the encyclopedia returns counts.
        if (lifletTiniesPool != null)
        {
            var signs = lifletTiniesPool.getSignatures<SignatureEncyclopedia>();
            foreach (var signature in signs)
            {
                if (Encyclopedia.Instance.Contains(signature))
                {
                    count ++;
                }
            
            }
        }
        else{
            count = Encyclopedia.Instance.GetSignatures<SignatureTiny>().Count();
        }

        return count;
    }
}
