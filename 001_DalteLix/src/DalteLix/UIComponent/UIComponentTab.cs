/*
 * Shows a tab's grid content and switches it with two clip animations. A tab arriving as next
 * plays appearAsNext forward, and a tab leaving toward the next rewinds appearAsPrevious; moving
 * back uses the reverse pair. Each transition cancels this tab's earlier one through the shared
 * token source, and IsStable reports whether either clip is still playing.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

namespace DalteLix.UIComponent
{
    public class UIComponentTab : UIComponentComposite
    {
        [Header("Components")]
        public UIComponentGrid content;

        [SerializeField] ClipAnimotionController appearAsNext, appearAsPrevious;

        private CancellationTokenSource cts;

        public override void Init()
        {
            AddChild(content);

            appearAsNext.Reset();
            base.Init();
        }
        public void SetActive()
        {
            gameObject.SetActive(true);
            // Snaps the arrival clip to its end, so the tab is fully shown without a transition.
            appearAsNext.SetProgress(1f);
        }

        public UniTask TakeOverAsNext()
        {
            var cts = CancelAndCreateNew();
            AppearInstantly();
            appearAsNext.SetProgress(0f);
            return appearAsNext.PlayAsync(cts);
        }

        public UniTask TakeOverAsPrevious()
        {
            var cts = CancelAndCreateNew();
            AppearInstantly();
            appearAsPrevious.SetProgress(0f);
            return appearAsPrevious.PlayAsync(cts);
        }

        public async UniTask GiveWayToNext()
        {
            var cts = CancelAndCreateNew();
            appearAsPrevious.SetProgress(1f);
            await appearAsPrevious.RewindAsync(cts);
            // The tab is hidden only after the rewind await returns.
            DisappearInstantly();
        }

        public async UniTask GiveWayToPrevious()
        {
            var cts = CancelAndCreateNew();
            appearAsNext.SetProgress(1f);
            await appearAsNext.RewindAsync(cts);
            DisappearInstantly();
        }

        private CancellationToken CancelAndCreateNew()
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();
            return cts.Token;
        }

        public bool IsStable()
        {
            return  !appearAsNext.IsPlaying() &&
                    !appearAsPrevious.IsPlaying();
        }
    }
}
