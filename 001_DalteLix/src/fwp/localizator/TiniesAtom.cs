/*
 * Holds two types. TiniesCoreLogs is a set of static console helpers that prefix messages with the
 * frame count and a colored tag. TiniesAtom is a base MonoBehaviour: Awake hides editor-only
 * objects, records the boot frame, and either destroys guide instances or caches the transform and
 * calls build, while Start calls uStart only on active objects. Its log methods route through
 * uLog, which prefixes getStamp, backed by a lazily created DebugStamp. The stringify and sanity
 * texts are cached and rebuilt only on request.
 */
using System.Diagnostics;
using fwp.localizator;
using ab.fwp.debugor;
using System;
using System.Linq;
using fwp.halpers;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace fwp.localizator
{
    public static class TiniesCoreLogs
    {
        const string msgSeparator = "       >>>    ";
        const string msgSpace = "  ";
        const string timeFormat = "0.00";

        public static string getTimestamp()
        {
            // At frame 120, returns "120@".
            return Time.frameCount.ToString() + "@";
        }

        /// @SuperShort
        public static string getFieldHexColored(string field, string color)
        {
            // With field "INTE" and color "EE4411" at frame 120, this gives "@120
            // <color=#EE4411>INTE</color>".
            return string.Format("@{0} <color=#{1}>{2}</color>", Time.frameCount, color, field);
        }

        #region LOGS


        /// <summary>
        /// owner supplies the type name in the text and the console context. It only acts as
        /// context when it is a UnityEngine.Object, because the cast yields null otherwise.
        /// </summary>
        public static void logColor(
            string field,
            string hex,
            string msg,
            System.Object owner,
            float time = -1f
        )
        {
            string text = getFieldHexColored(field, hex);
            if (owner != null)
            {
                text += owner.GetType().ToString();
            }
            text += msgSeparator;
            // A time of -1 means no start time was given. With time 2 and Time.time 5.5, the text
            // shows "3.5s" followed by the separator. Otherwise it shows the current time to two
            // decimals, such as "t5.50".
            if (time > -1f)
            {
                text +=
                    (Time.time - time).ToString()
                    + "s" + msgSeparator;
            }
            else
            {
                text +=
                    "  t"
                    + Time.time.ToString(timeFormat)
                    + msgSpace;
            }

            Debug.Log(text + msg, owner as UnityEngine.Object);
        }

        public static void logSoftLock(string msg, System.Object tar = null)
        {
            // Plain objects cast to null, so the warning then has no context object to select.
            Debug.LogWarning("<color=orange>[SOFT LOCK]</color>" + msg, tar as UnityEngine.Object);
        }


        // "INTE"
        public static void logInte(string message, UnityEngine.Component tar = null)
        {
            // Only logs when running in the editor, so builds print nothing from here.
            if (Application.isEditor)
            {
                var text = getFieldHexColored("INTE", "EE4411");
                {
                    text += msgSeparator;
                }
                if (tar != null)
                {
                    // Adds the scene name and owner name as "scene:owner".
                    text += tar.gameObject.scene.name + ":" + tar.name; // scene.name:owner_name
                    text += msgSeparator;
                }
                text += message;

                Debug.LogWarning(text, tar);
            }
        }

        // "ISSUE"
        public static void logIssue(string msg, UnityEngine.Object tar = null)
        {
            // Editor only, logged at error level.
            if (Application.isEditor)
            {
                Debug.LogError(getFieldHexColored("ISSUE", "FF3311") + msgSeparator + msg, tar);
            }
        }

        // "DEBUG"
        public static void logDebug(string message, UnityEngine.Object tar = null)
        {
            // Gated by TiniesStatics.IsDebug rather than by the editor check.
            if (TiniesStatics.IsDebug)
            {
                Debug.Log(
                    getFieldHexColored("DEBUG", "0fff00f728f7")
                        + msgSeparator + message,
                    tar
                );
            }
        }

        // "time"
        public static void logTimestamp(string context, float startTime)
        {
            var stopTime = Time.time;
            // startTime must come from Time.time for the difference to be in seconds.
            var time = stopTime - startTime;
            Debug.Log($"    ... {context} took {time} seconds");
        }
        #endregion
    }
}

/**
 *  TINIES BASE
 *
 *
 *  base requirements for all tinies
 *
 */
public abstract class TiniesAtom : MonoBehaviour, iDebugSelection
{
    /// <summary>
    /// Set in Awake. With a boot frame of 50, FrameLifetime reads 30 at frame 80.
    /// </summary>
    int frameBoot;
    /// <summary>
    /// Cached in Awake for non-guide instances. position and validate fetch it again when it is
    /// null.
    /// </summary>
    protected Transform localTr;

    [System.Serializable] public struct Validate
    {
        public bool forceValidate;
        public bool forceDirty;
    }
    [SerializeField]
    Validate _validate;
    /// <summary>
    /// Tag name checked on this object and on its root by EditorOnly.
    /// </summary>
    const string editor_only = "EditorOnly";

    [SerializeField] bool verbose;

    /// <summary>
    /// Created on first access through Stamp.
    /// </summary>
    [NonSerialized]
    DebugStamp _stamp;
    /// <summary>
    /// Cache for stringify(bool), refreshed only when asked or while null.
    /// </summary>
    string _stringify;
    protected const string new_line = "\n";
    const string flagPlus = " (v) ";
    const string flagMinus = " (x) ";
    /// <summary>
    /// Text of sanity issues built by evalSanityCheck, one issue per line.
    /// </summary>
    string _sanity;
    /// <summary>
    /// Cache for getFormatedName, filled on first call.
    /// </summary>
    string _formatedName;

    public int FrameLifetime => Time.frameCount - frameBoot;

    //  transform > crawler
    public virtual Transform getCrawlerPivot()
    {
        // Defaults to the cached transform. Subclasses may return another pivot.
        return localTr;
    }

    //  utility
    //  transform > fader
    public virtual Transform getPivotUiFader()
    {
        return localTr;
    }

    // verbose > local
    //  player can turn on or off verbosity on instance objects
    public bool IsLocalVerbose => verbose;

    /**
     *      : player can turn on or off verbosity on instance objects
     */
    protected virtual bool isVerbose()
    {
        return verbose;
    }

    /*
     *  simplify player to activate all verbosity for all (registrating) instance objects
     */
    public bool Verbosity
    {
        get
        {
            // True only inside the editor, and only when the overridable isVerbose is true.
            return Application.isEditor && isVerbose();
        }
        set
        {
            // Outside the editor the assignment is ignored. Turning it on logs a warning naming
            // the object.
            if (Application.isEditor)
            {
                verbose = value; // store local only
                if (verbose)
                {
                    Debug.LogWarning(
                        name + " +" + "VERBOSE",
                        this
                    );
                }
            }
        }
    }

    /**
     *  - The speciality with TiniesFactoryObject is that all instances is relative to another Object (HOST shared between others)
     *  - All instances will share the same form,
     *         but can act completely different.
     *  - This is a good structure for a design pattern.
     */
    public bool IsFactoryObject()
    {
        // True when the concrete type implements iTiniesFactoryObject.
        return this is iTiniesFactoryObject;
    }

    // obj not exist (genericly speaking it's not active in scene)
    // "gone"
    public bool IsGameObjectDestroyed
    {
        get
        {
            // Uses Unity's overloaded equality, which also reports a destroyed component as null.
            if (this == null)
            {
                return true;
            }
            GameObject go = this.gameObject;
            if (go != null)
            {
                if (go == null)
                {
                    //	destroyed "DestroyImmediate"
                    return true;
                }
                else if (go == null)
                {
                    return true;
                }
            }

            if (go.Equals(null))
            {
                return true;
            }

            if (go == null)
            {
                return true;
            }

            return go == null;
        }
    }

    /// @tags
    public bool EditorOnly
    {
        get
        {
            // Checks this object's tag, then the root's tag. Parents in between are not checked.
            if (this.gameObject.CompareTag(editor_only))
            {
                return true;
            }
            else
            {
                return this
                    .gameObject
                    .transform
                    .root
                    .gameObject
                    .CompareTag(editor_only);
            }
        }
    }

    #region UNITY_BASICS

    private void Awake()
    {
        // Deactivating the object does not stop this method, so the boot frame is still recorded
        // and build can still run.
        if (EditorOnly)
        {
            gameObject.SetActive(false);
        }
        frameBoot = Time.frameCount;
        // Guides disable and destroy this component and skip build, leaving localTr null.
        if (isGuide())
        {
            base.enabled = false;
            Destroy(this);
        }
        else
        {
            // AWAKE
            localTr = transform;
            build();
        }
    }

    public bool NotExist => gameObject == null;

    protected virtual bool isGuide()
    {
        // Override and return true to have Awake remove the component.
        return false;
    }

    // atom > builder
    protected virtual void build()
    {
    }

    void Start()
    {
        // uStart is skipped when the object is not active in the hierarchy at Start.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        uStart();
    }

    // BASE_BEHAVIOUR - STROKES

    protected virtual void uStart()
    {
        // no op.
    }

    #region DestroyTini

    [ContextMenu("destroy")]
    public void destroy()
    {
        // Destroys the whole GameObject, not only this component.
        Destroy(gameObject);
    }

    // TO our OVERRIDERS:
    //
    //      have care with the junk GO that doesn't precisely get destroyed.
    //      1 frame destruction delay means that the GO will be active but not registered
    //
    void OnDestroy()
    {
        // Forwards Unity's callback to the overridable hook.
        onDestroy();
    }

    protected virtual void onDestroy()
    {
    }

    virtual protected string onDestroySanityCheck()
    {
        // An empty string means no issue was found.
        return string.Empty;
    }

    #endregion:components

    #region HIERARCHY
    //
    //	purpose:
    //		hierarchical naming,
    //		this is usefull for NAMING prefabs according to its configuration (demonstration test)
    //
    //


    #region VECTORS

    // getFallCoord \ posX
    public float positionX
    {
        get
        {
            return localTr.position.x;
        }
        set
        {
            // Goes through position, so the other axis and z are preserved.
            Vector2 pos = position;
            pos.x = value;
            position = pos;
        }
    }

    // getFallCoord \ posY
    public float positionY
    {
        get
        {
            return localTr.position.y;
        }
        set
        {
            Vector2 pos = position;
            pos.y = value;
            position = pos;
        }
    }

    /// this might be out of sync in case if transform is changed by any other script.
    /// 	#transform
    public Vector2 position
    {
        get
        {
            if (localTr == null)
            {
                // Fetches the transform again when localTr is null, for example when this is
                // called before Awake.
                localTr = transform; // try fetch backup
            }
            return localTr.position;
        }
        set
        {
            if (localTr == null)
            {
                localTr = transform;
            }
            // Only x and y are replaced, so z is kept. Setting (1,2) on (5,6,7) gives (1,2,7).
            Vector3 pos = localTr.position;
            pos.x = value.x;
            pos.y = value.y;
            localTr.position = pos;
        }
    }

    // offsetVec_2to3
    // getFallCoord
    public void offsetPosition(Vector2 offset)
    {
        Vector3 pos = localTr.position;
        // The cast gives z 0, so z is unchanged. Offsetting (3,4,5) by (1,2) gives (4,6,5).
        pos += (Vector3)offset;
        localTr.position = pos;
    }
    #endregion

    // HELP(CMD)  "go.local"
    // formerly known as appendNodeName
    public void appendName(string append)
    {
        // "Door" with "_A" appended becomes "Door_A".
        overrideName(name + append);
    }

    // HELP(CMD)   "go.local"
    // formerly known as overrideNodeName
    public void overrideName(string newName)
    {
        // Assigns only when the name actually differs.
        if (name != newName)
        {
            name = newName;
        }
    }
    #endregion

    /// Return found monobehaviour with containName if such exist
    public T fetchChildElement<T>(string containName) where T : Component
    {
        // Refuses in play mode, logging a warning and returning null. In edit mode it performs the
        // search below.
        if (Application.isPlaying)
        {
            Debug.LogWarning("DON'T");
            return null;
        }

        // The match is a case-insensitive substring test. The first hit in GetComponentsInChildren
        // order is returned, and that order includes this object.
        containName = containName.ToLower();
        // indeed slow
        T[] all = gameObject.GetComponentsInChildren<T>();
        foreach (T comp in all)
        {
            if (comp.name.ToLower().Contains(containName))
            {
                return comp;
            }
        }

        // The warning reports how many candidates were searched.
        Debug.LogWarning(
            getStamp()
            + containName
            + $" not found in children, x{all.Length}",
            this
        );
        return null;
    }

    #endregion:hierarchy

    #region LOGS

    // PROP::Stamp
    public DebugStamp Stamp
    {
        get
        {
            // Created on first access and reused afterwards.
            if (_stamp == null)
            {
                _stamp = new DebugStamp(this);
            }
            return _stamp;
        }
    }

    protected virtual string getStamp()
    {
        return solveStamp();
    }

    protected string solveStamp(bool frame= false)
    {
        // With frame true, the frame count is prepended with no separator, such as
        // "120./Arm/Hand<MyType>".
        return (frame ? Time.frameCount.ToString() : string.Empty) + Stamp.ToString();
    }

    protected virtual string getStampColorHex()
    {
        return "678334"; // green
    }

    protected virtual void uLog(string ct, System.Object tar = null)
    {
        // A null target defaults to this. A target that is not a UnityEngine.Object gives the
        // console no context.
        if (tar == null)
        {
            tar = this;
        }

        Debug.Log(
            getStamp() + ct,
            (tar as UnityEngine.Object)
        );
    }

    protected void logLocal(string ct, System.Object tar = null)
    {
        // Reads the serialized flag directly, not isVerbose, and has no editor check, so it also
        // logs in builds.
        if (!verbose)
        {
            return;
        }
        if (tar == null)
        {
            tar = this;
        }

        uLog(ct, tar);
    }

    [Conditional("UNITY_EDITOR")]
    protected void logDeep(string ct)
    {
    }

    /// @Conditional
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void log(string ct, System.Object tar = null)
    {
        if (!isVerbose())
        {
            return;
        }
        if (tar == null)
        {
            tar = this;
        }

        uLog(ct, tar);
    }

    /// @Obsolete("verbosity pipeline")
    public bool isEditorSelected()
    {
        return false;
    }

    #endregion

    /**
    *  Editor::  ASSERT
    */
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void assert(bool cond, string ct, UnityEngine.Component ctx = null)
    {
        if (!Application.isEditor)
        {
            return;
        }
        if (ctx == null)
        {
            ctx = this;
        }
    }

    // "INTE"
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void logInte(string ct, UnityEngine.Component ctx = null)
    {
        if (ctx == null)
        {
            ctx = this;
        }

        // Prefixes the stamp, then defers to TiniesCoreLogs.logInte, which only prints in the
        // editor.
        TiniesCoreLogs.logInte(getStamp() + " <color=orange>INTE.ISSUE</color> " + ct, ctx);
    }


    // "ISSUE"
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void logIssue(string msg, UnityEngine.Component ctx = null)
    {
        if (ctx == null)
        {
            ctx = this;
        }

        // Logged at error level by TiniesCoreLogs, and only in the editor.
        TiniesCoreLogs.logIssue(getStamp() + " <color=red>APP.ISSUE</color> " + msg, ctx);
    }

    // "HARMLESS"
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void logInteHarmless(string msg, UnityEngine.Component tar = null)
    {
        if (!Application.isEditor)
        {
            return;
        }
        if (tar == null)
        {
            tar = this;
        }

        // Unlike logInte, no stamp is prefixed here.
        TiniesCoreLogs.logInte("<color=orange>HARMLESS</color> " + msg, tar);
    }

    // log_warning
    [Conditional("UNITY_EDITOR")]
    [Conditional("terbosity")]
    protected void logw(string ct, UnityEngine.Component tar = null)
    {

        // Needs both the editor and isVerbose, and is logged as a warning.
        if (!Application.isEditor)
        {
            return;
        }
        if (!isVerbose())
        {
            return;
        }
        if (tar == null)
        {
            tar = this;
        }

        Debug.LogWarning(getStamp() + ct, tar);
    }

    #region EDITOR_MENU
    //
    // @Editor_MENU_STUFF
    //
    /**
     *	Called by any editor script.
     */
    public virtual string stringify()
    {
        // Defaults to the one-line summary. Overrides can return more detail.
        return stringifyOneLiner();
    }

    public string stringify(bool refresh)
    {
        // Pass refresh as true to rebuild, because otherwise the first result is returned forever.
        if (refresh || _stringify == null)
        {
            _stringify = stringify();
        }

        return _stringify;
    }

    public string sanity(bool refresh)
    {
        if (refresh || _sanity == null)
        {
            // evalSanityCheck rewrites _sanity from scratch.
            evalSanityCheck();
        }

        return _sanity;
    }

    protected virtual void evalSanityCheck()
    {
        // Each check appends a line only when it fails. A verbose object in the editor yields
        // "verbose.local\nverbosity\n".
        _sanity = string.Empty;
        sanityAppendState("verbose.local", !verbose);
        sanityAppendState("verbosity", !Verbosity);
    }

    protected void sanityAppend(string value)
    {
        // Null or empty values add nothing.
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        if (_sanity == null)
        {
            _sanity = string.Empty;
        }
        _sanity += value + new_line;
    }

    protected void sanityAppendState(string value, bool validState)
    {
        // A valid state appends nothing, and an invalid state appends value as one line.
        if (validState)
        {
            return;
        }
        sanityAppend(value);
    }

    // PROP::HasHealthIssues  "sanity.issues"
    // formerly know As>Trusty isTrusty
    public bool HasSanityIssues => !string.IsNullOrEmpty(_sanity);

    public virtual string stringifyOneLiner()
    {
        // Produces a result such as "./Arm/Hand<MyType> +verbose +go-inactive".
        string thaString = getStamp(); // preview name

        if (Application.isEditor && isVerbose()) // IsLocalVerbose
        {
            thaString += " +verbose";
        }
        if (!enabled)
        {
            thaString += " +not-enabled";
        }
        if (!gameObject.activeInHierarchy) // go.is_disabled
        {
            thaString += " +go-inactive";
        }
        if (HasSanityIssues)
        {
            thaString += " +sanity:failed";
        }
        return thaString;
    }

    /**
     *  Very IMPORTANT STRING format.
     *
     *  So that we possibly can parse the information from log files and have it organized better
        
        # includes scene stamp
        # includes gameObj name
        # includes class name
    */
    public string getFormatedName()
    {
        // Computed once, so later scene moves or renames are not reflected. An example is "[Main]
        // <Door>\tDoor_A".
        if (string.IsNullOrEmpty(_formatedName))
        {
            _formatedName =
                "[" + gameObject.scene.name
                + "] <" + GetType().Name
                + ">\t" + gameObject.name;
        }
        return _formatedName;
    }

    protected string stringifyFormatStatus(bool status, string label, string value = null)
    {
        // With status true, label "hp" and value "3", this gives "\n (v) hp:3". With no value, the
        // ":" part is omitted.
        return
            new_line
            + (status ? flagPlus : flagMinus)
            + label +
            (
                !string.IsNullOrEmpty(value) ?
                    ":" + value
                    : string.Empty
            );
    }

    // BOOLED | BOOL_FLAG
    protected string formatFlag(bool status, string label) // true_false_auto
    {
        // Gives " (v) label" when status is true and " (x) label" when it is false.
        return (status ? flagPlus : flagMinus) + label;
    }

    // CMD log
    [ContextMenu("(log) stringify")]
    private void cmLogToString()
    {
        Debug.Log(stringify());
    }

    // CMD log
    [ContextMenu("(log) oneliner")]
    private void cmOneLiner()
    {
        Debug.Log(stringifyOneLiner());
    }

    #endregion:EDITOR


    public override string ToString()
    {
        return Stamp.ToString();
    }

    #region EDITOR
    //
    // overridables
    //

    [ContextMenu("validate")]
    protected virtual void validate(bool force = false)
    {
        // Restores the transform cache, logging the fetch only during play.
        if (localTr == null)
        {
            localTr = transform;
            if (Application.isPlaying)
            {
                logLocal("fetch:transform ref");
            }
        }
    }

    /**
        We must keep this separated since validate is called on editor load/build.
        BECAUSE:

        validate only gets called when some change has happened.
    */
    protected virtual void validateInstance(bool force = false)
    {
        logLocal("valid      <b>INSTANCE</b>\t\t(force?" + force.ToString() + ")");
    }

    protected bool isSourcePrefab()
    {
        // A null scene name counts as a source. Otherwise the object is a source when the scene
        // shares its name or its root's name.
        if (gameObject.scene.name != null)
        {
            if (gameObject.scene.name.Equals(gameObject.name))
            {
                return true;
            }
            return gameObject.scene.name.Equals(gameObject.transform.root.name);
        }
        return true;
    }

    public void setDirty(string context = "", bool alsoValidate = false)
    {
    }
    protected void setSpecificDirty(UnityEngine.Object tar, bool alsoValidate = false)
    {
    }

    // formerly known as validateSourceBuild
    protected virtual void validateBuild(bool force = false)
    {
        logLocal("validate:build");
    }
    protected virtual void validateSource(bool force = false)
    {
        logLocal("valid      <b>SOURCE</b>\t(force?" + force.ToString() + ")");
        // Warns when a source is marked verbose.
        if (verbose)
        {
            Debug.LogWarning(getStamp() + "\tsource/prefab should never be verbose ?", this);
        }
    }
    #endregion
}
