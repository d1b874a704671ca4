/*
 * Holds two UI pieces for resurrection. The partial unit writes a count to an animator integer and
 * a ratio to an image fill, and skips whichever reference is unset. The full unit fills by
 * rewinding its animator and is consumed by playing it forward.
 */
using System.Threading;
using DalteLix.Anify;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using MackySoft.SerializeReferenceExtensions;
public class VisualResurrectionPartialUnit : TiniesObject
{
    [SerializeField] private Animator animator;
    /// <summary>
    /// The AnimatorInt attribute ties this name to the integer parameters of the animator field.
    /// </summary>
    [SerializeField, AnimatorInt("animator")] private string countParameter;
    [SerializeField] private Image filledImage;

    public void SetPartCount(int count, float ratio)
    {
        if (animator != null) {
            animator.SetInteger(countParameter, count);
        }
        if (filledImage != null) {
            // Image.fillAmount works on the range 0 to 1, so the ratio is expected to lie in that
            // range.
            filledImage.fillAmount = ratio;
        }
    }
}
public class VisualResurrectionUnit : TiniesObject
{
    [SerializeField, SerializeReference, SubclassSelector] private UniversalAnimator animator;

    public UniTask Fill() => Fill(CancellationToken.None);
    public UniTask Fill(CancellationToken token)
        => animator.RewindAsync();

    public UniTask Consume() => Consume(CancellationToken.None);
    public UniTask Consume(CancellationToken token)
        => animator.PlayAsync(token);
}
