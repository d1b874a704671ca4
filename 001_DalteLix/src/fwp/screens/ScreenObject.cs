/*
 * Drives a screen through closed, opening, opened and closing, with virtual hooks for subclasses
 * at each step. Awake registers the screen with ScreensManager and hides it; Start runs setup and
 * may open at once. open and close start coroutines, and a request that arrives during a
 * transition is kept in pendingOpen or pendingClose, then replayed when the transition ends. After
 * closing, the screen's scene is unloaded through SceneUnloader unless a reopen was pending, the
 * subclass opts out, or the screen runs in its debug context.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using fwp.scenes;

namespace fwp.screens
{
    /// <summary>
    /// A screen is the object of a scene named screen-name or overlay-name.
    /// Opening : reactBeforeOpening, execOpening, reactAfterOpening.
    /// Closing : reactBeforeClosing, execClosing, reactAfterClosing, then its scene is unloaded.
    /// </summary>
    public class ScreenObject : MonoBehaviour
    {
        enum ScreenState
        {
            closed, opening, opened, closing
        }

        public bool verbose;

        public ScreenCanvas canvas { get; private set; }

        public event Action<ScreenObject> onOpened;
        public event Action<ScreenObject> onClosed;

        /// <summary>
        /// Changes only in open, close and their coroutines; opening and closing are the
        /// transitions during which requests are queued.
        /// </summary>
        ScreenState state = ScreenState.closed;
        bool pendingOpen;
        bool pendingClose;
        bool interactable = true;
        bool setupDone;
        /// <summary>
        /// Set once the scene unload is requested, after which open refuses; nothing resets it,
        /// since the object goes away with its scene.
        /// </summary>
        bool unloading;

        public virtual bool isVerbose => verbose;

        /// <summary>
        /// setup (Start) is done
        /// </summary>
        public bool IsReady => setupDone;

        void Awake()
        {
            // setVisibility below reads the canvas, and subclasses can use it in screenCreated, so
            // it is built first.
            canvas = new ScreenCanvas(this);
            ScreensManager.subScreen(this);
            screenCreated();
            // The canvas starts visible, so this hides the screen until an opening shows it.
            setVisibility(false);
        }

        void Start()
        {
            screenSetup();
            if (isDebugContext())
            {
                screenSetupDebug();
            }
            // processOpening waits on this flag, so an open requested before Start is held until
            // setup ends.
            setupDone = true;

            if (isOpenDuringSetup())
            {
                open();
            }
        }

        void Update()
        {
            if (isVisible())
            {
                updateVisible();
            }
            if (isInteractable())
            {
                updateInteractable();
            }
        }

        void OnDestroy()
        {
            ScreensManager.unsubScreen(this);
            onScreenDestruction();
        }

        void OnValidate()
        {
            validate();
        }

        protected virtual void validate()
        {
        }

        protected virtual void screenCreated()
        {
        }

        protected virtual void screenSetup()
        {
        }

        protected virtual void screenSetupDebug()
        {
        }

        protected virtual void onScreenDestruction()
        {
        }

        /// <summary>
        /// the screen's scene is the first scene : the screen was launched on its own
        /// </summary>
        public bool isDebugContext()
        {
            if (SceneManager.sceneCount <= 0)
            {
                return false;
            }
            // Compares scene handles: if the screen's scene is the first loaded scene, the screen
            // was played directly, and closing then keeps the scene.
            return gameObject.scene.handle == SceneManager.GetSceneAt(0).handle;
        }

        protected virtual bool isOpenDuringSetup() => false;

        /* --- VISIBILITY */

        public bool isVisible() => canvas.isVisible();

        public void setVisibility(bool flag)
        {
            // Skips setVisible when nothing changes, so overrides are only called on a real
            // change.
            if (canvas.isVisible() == flag)
            {
                return;
            }
            setVisible(flag);
        }

        protected virtual void setVisible(bool flag)
        {
            canvas.toggleVisible(flag);
        }

        protected virtual void updateVisible()
        {
        }

        /// <summary>
        /// scene roots and direct children whose name ends with the suffix
        /// </summary>
        protected void toggleRoots(string suffix, bool flag)
        {
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                // The screen's own root is skipped so the toggle cannot deactivate the screen
                // itself.
                if (root != gameObject && root.name.EndsWith(suffix))
                {
                    root.SetActive(flag);
                }
            }
            foreach (Transform child in transform)
            {
                if (child.name.EndsWith(suffix))
                {
                    child.gameObject.SetActive(flag);
                }
            }
        }

        /* --- INTERACTABLE */

        public void setInteractable(bool flag)
        {
            interactable = flag;
        }

        protected virtual bool isInteractable() => interactable;

        protected virtual void updateInteractable()
        {
        }

        /* --- OPEN / CLOSE */

        public bool isOpened() => state == ScreenState.opened;
        public bool isClosing() => state == ScreenState.closing;
        public bool isClosed() => state == ScreenState.closed;

        /// <summary>
        /// an open asked while closing reopens once closed ; the scene is then kept
        /// </summary>
        public void open()
        {
            // Once the unload is requested the scene is leaving, so an opening would run on
            // objects about to be destroyed.
            if (unloading)
            {
                Debug.LogWarning(name + " : can't open, unloading", this);
                return;
            }

            switch (state)
            {
                case ScreenState.opening:
                case ScreenState.opened:
                    // An open cancels a close that was queued during opening.
                    pendingClose = false;
                    return;
                case ScreenState.closing:
                    // The closing runs to its end, then processClosing reopens instead of
                    // unloading.
                    pendingOpen = true;
                    return;
            }

            if (isVerbose) Debug.Log(name + " : open", this);
            state = ScreenState.opening;
            StartCoroutine(processOpening());
        }

        /// <summary>
        /// a close asked while opening closes once opened
        /// </summary>
        public void close()
        {
            switch (state)
            {
                case ScreenState.closed:
                case ScreenState.closing:
                    // A close cancels a reopen that was queued during closing.
                    pendingOpen = false;
                    return;
                case ScreenState.opening:
                    pendingClose = true;
                    return;
            }

            // canClose is checked only on an opened screen; a close queued during opening meets
            // this check when it is replayed.
            if (!canClose())
            {
                if (isVerbose) Debug.LogWarning(name + " : can't close", this);
                return;
            }

            if (isVerbose) Debug.Log(name + " : close", this);
            state = ScreenState.closing;
            StartCoroutine(processClosing());
        }

        IEnumerator processOpening()
        {
            // Waits for Start, then for any delay a subclass adds in delayEngineCheck, before
            // anything is shown.
            yield return new WaitUntil(() => setupDone);
            yield return delayEngineCheck();

            setVisibility(true);
            reactBeforeOpening();
            yield return execOpening();

            // The state becomes opened before the callbacks, so a close called from an onOpened
            // handler starts closing at once.
            state = ScreenState.opened;
            reactAfterOpening();
            onOpened?.Invoke(this);

            // A close requested during opening runs now, after the callbacks.
            if (pendingClose)
            {
                pendingClose = false;
                close();
            }
        }

        IEnumerator processClosing()
        {
            reactBeforeClosing();
            yield return execClosing();

            // Hidden only after execClosing, so a closing animation stays visible.
            setVisibility(false);
            state = ScreenState.closed;
            reactAfterClosing();
            onClosed?.Invoke(this);

            if (pendingOpen)
            {
                pendingOpen = false;
                open();
                // The reopen keeps the scene: no unload follows.
                yield break;
            }

            if (isUnloadAfterClosing() && !isDebugContext())
            {
                unloading = true;
                // The unload finishes asynchronously; the screen is destroyed with its scene, and
                // OnDestroy then unregisters it.
                SceneUnloader.unloadScene(gameObject.scene.name);
            }
        }

        protected virtual IEnumerator delayEngineCheck()
        {
            yield break;
        }

        protected virtual void reactBeforeOpening()
        {
        }

        protected virtual IEnumerator execOpening()
        {
            yield break;
        }

        protected virtual void reactAfterOpening()
        {
        }

        protected virtual bool canClose() => true;

        protected virtual void reactBeforeClosing()
        {
        }

        protected virtual IEnumerator execClosing()
        {
            yield break;
        }

        protected virtual void reactAfterClosing()
        {
        }

        public virtual bool isUnloadAfterClosing() => true;

        public virtual string stringify()
        {
            return name + " state:" + state + " visible?" + isVisible() + " ready?" + IsReady;
        }
    }
}
