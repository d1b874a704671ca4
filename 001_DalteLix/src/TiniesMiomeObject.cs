using System;
using fwp.save;
using UnityEngine;
using Object = System.Object;
using Scene = UnityEngine.SceneManagement.Scene;

/// <summary>
/// superset of TiniesPresence that can be streamed
/// </summary>
public class TiniesMiomeObject : TiniesPresence,
    iMiomeObject,iTiniesFacebook
{
    /// <summary>
    /// Tags an object with a spawn mark, used when spawning to tell how a tiny was produced.
    /// </summary>
    public class Marker
    {
        [NonSerialized]
        [SerializeField]
        [Tooltip("used when spawning to mark tiny usage")]
        private string spawnMark;

        public Marker(string mark)
        {
            spawnMark = mark;
        }

        public bool isMarked(string mark)
        {
            return spawnMark == mark;
        }

        public void setMark(string mark)
        {
            spawnMark = mark;
        }

        public string stringify()
        {
            if (!string.IsNullOrEmpty(spawnMark))
                return $" +marker:{spawnMark}";

            return string.Empty;
        }
    }

    [Header("serialization")]
    [Tooltip("regenerate rnd SUID")]
    [SerializeField] 
    private bool forceSerialUID = false;
    
    /// <summary>
    /// miome in which this object lives
    /// </summary>
    private MiomeHandle miome;

    //serial starts here
    [SerializeField] 
    public MiomeSignature serial = new MiomeSignature();

    private Marker marker;

    /// <summary>
    /// Compares against the buffered SUID, so the result follows whatever GetSUIDBuffered(false)
    /// returns at call time.
    /// </summary>
    public bool isSerialObject(string uid)
    {
        return serial.GetSUIDBuffered(false) == uid;
    }
    
    /// <summary>
    /// if this object is handled/watchedBy/presentIn a given miome
    /// </summary>
    public bool IsMiomeLinked
    {
        get
        {
            if (miome != null)
                return true;

            // An object counts as linked even without a live handle when its serial still names a
            // miome, for example after deserialization but before linking.
            return !string.IsNullOrEmpty(GetMiomeUid());
        }
    }

    public string GetMiomeUid()
    {
        // The serialized miome uid wins over the runtime handle; the two can differ until
        // linkMiome injects the handle's uid.
        if (!string.IsNullOrEmpty(serial.miome))
            return serial.miome;

        if (miome != null)
            return miome.miomeUid;

        return null;
    }

    public virtual string GetSerialUid()
    {
        return serial.GetSUIDBuffered(false);
    }

    public string getSerialCategory(){
        return GetMiomeUid();
    }

    /// <summary>
    /// false  by default, only streaming crawler experiment this
    /// (this method is unfortunately present both in iStreamCrawler and iMiomeObject, so can't be enclosed in crawler interface)
    /// </summary>
    public virtual bool isCrawling()
    {
        return false;
    }

    /// <summary>
    /// returns given instance parent as miome object
    /// </summary>
    public TiniesMiomeObject Parent => GetComponentInParent<TiniesMiomeObject>();

    public bool IsInBucket
    {
        get
        {
            /*sanity checks can call the property while object
            is being unloaded (reference destroyed) by bucket*/
            if (BucketLid.instance == null)
                return false;

            // Guards against the bucket being torn down first during unload, as the comment above
            // notes.
            return BucketLid.instance.isInBucket(this);
        }
    }

    public void setMark(string mark)
    {
        // Only the first mark sticks; later calls are ignored while a marker exists. Use
        // Marker.setMark to change it.
        if (marker == null)
        {
            marker = new Marker(mark);
        }
    }

    public bool isMarked(string mark)
    {
        if (marker == null)
            return false;

        return marker.isMarked(mark);
    }

    public string GetObjectName()
    {
        if (name == null)
            Debug.LogError("object unloaded ?");

        return name;
    }

    /// <summary>
    /// binding setup that must happen for all instances before any logic
    /// </summary>
    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();

        // Registers with the facebook and save runtime before any linking, so every instance is
        // findable before other setup logic runs.
        TinyFacebook.sub<iMiomeObject>(this);
        iSaveSerializer asSerial = this as iSaveSerializer;
        if (asSerial != null)
            SaveMgr.SaveRuntime.injectSerializer(asSerial);
        // Scene-placed objects not made by a factory need a unique suffix at runtime and link to
        // the miome of the scene they sit in. Factory objects are expected to get their link
        // elsewhere.
        if (Preexist && !IsFactoryObject())
        {
            //no unloading/no cache, prendre vie = il faut regen le suffix
            //cheating uid can have been done before reaching runtime, if not -> gen/regen
            if (!serial.HasSuffix)
            {
                serial.regenSuffix();
            }

            //sure, must have lid
            linkMiomeByContext();
        }
    }


    protected override void setupDelayed()
    {
        //sanity check -> deserialization is enough for tinies in miome case
        iSaveSerializer asSerial = this as iSaveSerializer;
        if (asSerial != null)
        {
            // Save data is applied before base setup so base logic sees restored state. If nothing
            // was restored a default blob is created.
            SaveMgr.SaveActive?.deserialSpecific(asSerial);

            if (SaveBlob == null)
            {
                serialize();
            }
        }

        base.setupDelayed();
    }

    /// <summary>ca doit nickel de regist un tini smthg qui a apparu miome </summary>
    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        //? ca alourdit -> fils conducteur : un tinies/describable est forcement une comm/facebook, ca permet d'aller directement update au materialize
        //? tck ca le casse en mode edition sans play la nuit avant les tests (add presence dans proto enfant avant d'updater l'uid)
        TinyFacebook.sub<TiniesMiomeObject>(this);
    }

    /// <summary>
    /// emergency when detect builed from source miome scene ?...
    /// -> delete uids ... (for unit tests mostly)
    /// </summary>
    protected override void validateSource(bool force)
    {
        base.validateSource(force);

        //should not share the same bud as those instances are
        //part of the miome source -> clean uids
        if (serial.HasSuffix /*will auto regen*/)
        {
            serial.clear();
            setDirty("",false);
        }

        if (serial.HasMiome)
        {
            serial.clearMiome();
            setDirty("", false);
        }

    }

    /// <summary>
    /// emergency clean /w refresh if detect bad uids
    /// itd should not happen that an instance ha no/bad uids after building
    /// (either from source ~ null, either from instance ~ regen myself
    /// </summary>
    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        if (serial == null)
            serial = new MiomeSignature();

        // forceSerialUID is a one-shot editor switch: it forces both suffix and miome
        // regeneration, then resets itself.
        if (!serial.HasSuffix || forceSerialUID)
        {
            serial.regenSuffix();
            setDirty("UPD serial.suffix",false);
        }

        // Re-injects the scene name when the stored miome no longer matches the scene, for example
        // after moving the object between scenes.
        if (!serial.HasMiome || !serial.isMiome(gameObject.scene)||forceSerialUID)
        {
            serial.injectMiomeUid(gameObject.scene.name);
            setDirty("UPD serial.miome",false);
        }

        if (forceSerialUID)
            forceSerialUID = false;
    }

    // OVERRIDES

    /// <summary>jdois unbind le miomeUid du tiny pour le transform directement en nouveau tiny : plus de bind sur une miome qui sera deleted + trans tiny 2 border(DONE) Bucket + Update sign + status UID.changed</summary>
    public virtual void onMiomeUnloadEarly()
    {
    }

    public void onMiomeUnload()
    {
        dematerialize();
    }

    public bool isPartOfMiome(string miomeUid)
    {
        if(string.IsNullOrEmpty(miomeUid)){
            Debug.LogError("can't eval part of miome with given null miome UID");
            return false;
        }

        //same uid as me ? same miome ensemble
        if(GetMiomeUid()!=miomeUid){
            return false;
        }

        //crawler and crawling but problems of outbound positions ?
        //ex: me over checkpoint but crossing next checkpoint
        //no, crossing different miome -> come up as part of miome A (expects)
        iStreamCrawler asCrawler = this as iStreamCrawler;
        // A crawling object with the right uid still fails when the stream crawler sees it
        // spanning more than one miome.
        if (asCrawler!=null && asCrawler.isCrawling())
        {
            if (!TiniesStreamCrawl.instance.presenceInSingleMiome(asCrawler))
            {
            
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// en consequence de la miome supprime, faut il oui ou non suppr le tiny ? par default : delete avec la scenette "miome" qui mettrait du time+encore
    /// </summary>
    public virtual bool mustDematerializeWithMiome(){
        // By default any linked object goes away with its miome; override to keep objects that
        // must survive the unload.
        return IsMiomeLinked;
    }


    public void unlinkMiome()
    {
        serial.clearMiome();
        miome = null;
    }

    /// <summary>
    /// move it back to the bucket
    /// handling it as plain tiny
    /// </summary>
    public void unlinkMiomePresence()
    {
        // Order matters: the object is moved to the bucket first, then all serial ids are cleared
        // so it behaves as a plain tiny. Requires BucketLid.instance.
        BucketLid.instance.move(this);
        serial.clear();
        miome = null;
    }


    public void onStreamPolyEnter(ZopoPolyStream poly)
    {
        // Poly names are used as miome uids; polys with no streamed handle are ignored silently.
        MiomeHandle mio = MiomesStreamer.getMiomeHandleByMiomeUid(poly.name);
        if (mio == null)
        {
            return;
        }

        linkMiome(mio);
    }

    void linkMiomeByContext()
    {
        linkMiomeByScene(gameObject.scene);
    }

    public void linkMiomeByScene(Scene targetScene)
    {
        // Scenes that are not region miomes are skipped without error, so linking from a non-miome
        // scene is a no-op.
        if (!BiomeHandle.isRegionMiome(targetScene))
        {
            return;
        }

        MiomeHandle mio = MiomesStreamer.getMiomeHandleByScene(targetScene);
        if (mio == null)
        {
            // The message names gameObject.scene even when a different targetScene was passed.
            Debug.LogError("could not find miome " + gameObject.scene.name + " handle from streaming, for " + name);
            return;
        }

        linkMiome(mio);
    }

    public void linkMiome(MiomeHandle handle)
    {
        if (handle == null)
        {
            Debug.LogError("no MiomeHandle given", this);
            return;
        }

        //hugging mode : sure (streamCrawl:i'm reappearing in miome B)
        //or not ?
        serial.injectMiomeUid(handle.miomeUid);  
        
        miome = handle;

        onMiomeLinked();
    }

    //event, react after effective link
    protected virtual void onMiomeLinked()
    {
    }

    protected override string onDestroySanityCheck()
    {
        string onDestroyErrors = base.onDestroySanityCheck();

        //bucket end of it =>escape sanity check if presence is parent&owner of a sub miome phase
        //(by convention we dont want automatic destroy of miome-driven presences)
        if (IsInBucket && IsFactoryObject() && serial.HasMiome)
            onDestroyErrors += " facto&bucket+miome";

        return onDestroyErrors;
    }

    public override string stringifyOneLiner()
    {
        string stringified = base.stringifyOneLiner();
        string suid = serial.GetSUIDBuffered(false);
        if (!string.IsNullOrEmpty(suid))
            stringified += $" SUID:{suid}";

        stringified += stringifyFormatStatus(IsMiomeLinked, "miomeLink");
        if (this is iTiniesSavable) stringified += " +save";
        iStreamCrawler asCrawler = this as iStreamCrawler;
        if (asCrawler != null)
        {
            stringified += stringifyFormatStatus(asCrawler.isCrawling(), "crawling");
        }

        return stringified;
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();

        string serialStatus = serial.sanityCheck(this);
        sanityAppendState(serialStatus, string.IsNullOrEmpty(serialStatus));
    }

    /// <summary> save state passsed bewteen miome srv & miome crawler </summary>
    protected iTinyBlob SaveBlob { get; private set; }

    /// <summary>
    /// has save blob ?
    /// -> properly instanciated
    /// </summary>
    public bool HasSaveBlob => SaveBlob != null;

    /// <summary>
    /// Subclasses return their own blob; the base returns null, which leaves SaveBlob null and
    /// HasSaveBlob false.
    /// </summary>
    public virtual iTinyBlob createBlob()
    {
        return null;
    }

    public virtual iSaveBlob serialize()
    {
        if (SaveBlob == null)
            SaveBlob = createBlob();

        return SaveBlob;
    }

    public virtual void deserialize(iSaveBlob blob)
    {
        // A null blob or one not implementing iTinyBlob keeps the current SaveBlob; with none at
        // all a default is created through serialize.
        if (blob != null)
            SaveBlob = blob as iTinyBlob;

        if (SaveBlob == null)
        {
            //default serialization via creation
            serialize();
            return;
        }
    }

    public override string stringify()
    {
        string debugStr = base.stringify();

        //sanity check miome  ?
        if (Application.isPlaying && serial.HasBuffedValue())
            debugStr += "\nserial.buff @editime ?";
        debugStr += "\nserial.buff:" + serial.GetSUIDBuffered(false);
        debugStr += "\nserial:" + serial.stringify();

        if (this is iSaveSerializer)
        {
            if (SaveBlob == null)
                debugStr += "\nsave:-none-";
            else
                debugStr += "\nsave:"+SaveBlob.stringify(false);
        }

        if (marker != null)
        {
            debugStr += marker.stringify();
        }

        return debugStr;
    }

}
