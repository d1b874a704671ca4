/*
 * Gives a UI element a lifecycle of appearing, disappearing, enabling and selection, each
 * optionally driven by a serialized animator, and reports changes as named events to a mediator.
 * Init and Dispose both end in FullReset. FullReset rewinds every animator, clears selection,
 * restores interactability and hides the object instantly. Appear and Disappear share one
 * cancellation source, so starting either one cancels any animated transition still running. Extra
 * named states can be toggled separately through the serialized state list.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

using static DalteLix.UIComponent.UIComponentEvents;

namespace DalteLix.UIComponent {
    public class UIComponent : TiniesObject, IDisposable, Factory.IProduct {
        [Header("Animations")]
        [SerializeField, SerializeReference, SubclassSelector]
        private Anify.UniversalAnimator appearanceAnim;
        [SerializeField, SerializeReference, SubclassSelector]
        private Anify.UniversalAnimator selectionAnim;
        [SerializeField, SerializeReference, SubclassSelector]
        private Anify.UniversalAnimator disablingAnim;

        [SerializeField]
        private UIComponentState[] additionalStates;


        protected override bool isVerbose() => base.isVerbose() || Terbosity.Menuing;

        /// <summary>
        /// Matches on the end of the name, so an object named Menu_Play matches the id Play.
        /// </summary>
        public bool matchId(string id) =>
            name.EndsWith(id);

        public bool Selected { get; private set; } = false;
        private bool _interactable = true;

        /// <summary>
        /// Setting this only changes the flag; unlike Enable and Disable, it sends no notification
        /// and plays no animation.
        /// </summary>
        public bool Interactable {
            get => _interactable;
            set => _interactable = value;
        }

        /// <summary>
        /// Cancellation source of the latest animated Appear or Disappear; it is null until one
        /// starts, and again after Dispose.
        /// </summary>
        private CancellationTokenSource cts = null;

        private IUIComponentMediator mediator;


        protected virtual void Awake() {
        }

        protected void setDirty() {
        }

        protected virtual void validate() { }
        protected virtual void validateForced() { }

        protected MonoBehaviour GetMediator() {
            return mediator as MonoBehaviour;
        }

        protected T GetMediator<T>() where T : Component {
            return mediator as T;
        }

        public virtual void SetMediator(IUIComponentMediator mediator) {
            this.mediator = mediator;
        }

        public virtual void Init() {
            if(additionalStates == null) {
                additionalStates = new UIComponentState[0];
            }

            FullReset();
        }

        /// <summary>
        /// Cancelling first stops any running transition before FullReset hides the object. Once
        /// the mediator is dropped, later notifications only log a warning.
        /// </summary>
        public virtual void Dispose() {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            mediator = null;
            FullReset();
        }

        protected virtual void FullReset() {
            // reset the animations so their apparition state 
            // match their disappearance one
            appearanceAnim?.Reset();
            selectionAnim?.Reset();
            disablingAnim?.Reset();
            Array.ForEach(additionalStates, state => state.Reset());

            Selected = false;
            _interactable = true;

            DisappearInstantly();
        }

        public virtual void AppearInstantly() {
            toggleActivity(true);
            appearanceAnim?.SetFull();
            base.enabled = true;
        }

        public UniTask Appear() {
            var token = CancelAndCreateNewCts();
            return Appear(token);
        }

        public virtual async UniTask Appear(CancellationToken token) {
            // The object must be active before its animation can play.
            toggleActivity(true);
            if(appearanceAnim != null) {
                await appearanceAnim.PlayAsync(token);
            }
            enabled = true; // re-enable after play for playback to work
        }

        public virtual void DisappearInstantly() {
            enabled = false;
            appearanceAnim?.Reset();
            toggleActivity(false);
        }

        public UniTask Disappear() {
            var token = CancelAndCreateNewCts();
            return Disappear(token);
        }

        public virtual async UniTask Disappear(CancellationToken token) {
            // disabled before playing the animation for rewind to work
            enabled = false;
            if(gameObject.activeSelf && appearanceAnim != null) {
                await appearanceAnim.RewindAsync(token);
            }
            toggleActivity(false);
        }



        protected virtual void toggleActivity(bool activity) {
            gameObject.SetActive(activity);
        }


        protected virtual void OnDestroy() {
            toggleActivity(false);
        }



        /// <summary>
        /// True only after an appearance finishes and until a disappearance starts, because enabled
        /// is set at the end of Appear and cleared at the start of Disappear.
        /// </summary>
        public bool IsVisible() => enabled;

        /// <summary>
        /// Cancelling the previous token lets the newest Appear or Disappear win; calling Disappear
        /// during Appear stops the appearance animation through its token.
        /// </summary>
        private CancellationToken CancelAndCreateNewCts() {
            cts?.Cancel();
            cts = new CancellationTokenSource();
            return cts.Token;
        }

        public virtual void Enable() {
            _interactable = true;
            SendNotification(ENABLING);
            disablingAnim?.Rewind();
        }

        public virtual void Disable() {
            _interactable = false;
            SendNotification(DISABLING);

            disablingAnim?.Play();

            // A disabled component can't stay selected, so disabling also deselects it, and
            // DESELECTION is sent after DISABLING.
            if(Selected) {
                Deselect();
            }
        }

        public virtual void Select() {
            // A non-interactable component ignores selection entirely: no flag change, no event
            // and no animation.
            if(!Interactable) {
                return;
            }
            Selected = true;
            SendNotification(SELECTION);
            selectionAnim?.Play();
        }

        public virtual void Deselect() {
            Selected = false;
            // no "DESELECTING" as there is no "canceling" a DESELECTION
            SendNotification(DESELECTION);
            selectionAnim?.Rewind();
        }

        protected void SendNotification(string eventName) {
            // Without a mediator, the event is dropped after a warning; this happens before
            // SetMediator is called and after Dispose.
            if(mediator == null) {
                UnityEngine.Debug.LogWarning($"{name} /? can't send notification: no mediator ({eventName})", this);
                return;
            }
            mediator.Notify(this, eventName);
        }

        /// <summary>
        /// False when there is no animator or it isn't properly configured; composites use this to
        /// choose their disappearance order.
        /// </summary>
        protected bool HasAppearanceAnimation() => appearanceAnim?.IsProperlyConfigured() ?? false;

        public void ActivateState(string stateName) {
            SetStateActive(stateName, true);
        }
        public void DeactivateState(string stateName) {
            SetStateActive(stateName, false);
        }
        public void SetStateActive(string stateName, bool value) {
            // Toggles the first state whose name matches; an unknown name is ignored.
            Array.Find(additionalStates, state => state.stateName == stateName)?.SetStateActive(value);
        }
        public void ResetState(string stateName) {
            Array.Find(additionalStates, state => state.stateName == stateName)?.Reset();
        }

        #region IProduct

        void Factory.IProduct.Initialize() {
        }

        void Factory.IProduct.Recycle() {
            // Recycling a pooled component resets it the same way disposing does.
            Dispose();
        }

        #endregion


        public override string stringify() => $"{base.stringify()} MEDIATOR?{mediator} SELECTED?{Selected}";
    }
}
