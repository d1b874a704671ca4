/*
 * Holds a save file's content as a list of couples, plus the serial and build versions written
 * with it. Each couple pairs a uid with a stored blob and, at runtime, the live serializer for it.
 * Live objects register with injectSerializer, which finds or creates their couple by uid. gather
 * then asks each registered serializer for a fresh blob, stores it in the couple and marks the
 * file dirty, after which the base class can write it. After a file is loaded and assigned,
 * onAssignedToSlot hands every couple's blob back through reactDeserialize, while the remaining
 * methods look up, remove or print couples by uid, blob type or serializer.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace fwp.save
{
    [System.Serializable]
    public abstract class SaveDispatcher : SaveDiskEntity
    {
        public uint SerialVersion { get => serial_version; set => serial_version = value; }
        [SerializeField] uint serial_version;
        [SerializeField] string build_version;

        [NonSerialized] protected string state;

        public bool IsSerialVersion(uint v) { return serial_version == v; }
        /// <summary>
        /// True when the stored version is below v: stored 3 against 4 gives true, and equal
        /// versions give false.
        /// </summary>
        public bool IsSerialVersionOlder(uint v) { return serial_version < v; }
        public string BuildVersion { get { return build_version; } }

        public int CouplesCount { get { return couples.Count; } }

        [SerializeField] List<SaveCoupleBlob> couples = new List<SaveCoupleBlob>();

        /// <summary>
        /// Returns a new list, so callers can't add or remove couples through it, though the
        /// couples themselves are shared.
        /// </summary>
        public List<SaveCoupleBlob> EdCouples { get { return couples.ToList(); } }

        public SaveDispatcher(string filename, string ext, uint serialVersion) : base(filename, ext)
        {
            // Versions are filled only when unset, from the constructor argument and from the
            // running application's version.
            if (serial_version == 0)
                serial_version = serialVersion;

            if (string.IsNullOrEmpty(build_version))
                build_version = Application.version;
        }

        public bool HasSpawnDeets
        {
            get
            {
                // Looked up by a uid equal to the full type name of GlobalSpawn, so the spawn blob
                // is found only if it was stored under that uid.
                GlobalSpawn spn = this.getCoupleInstance<GlobalSpawn>();
                if (spn == null)
                {
                    UnityEngine.Debug.LogWarning("progress.check    : no <spawn settings> present in save ? x" + couples.Count);
                    return false;
                }
                return spn.HasSpawn;
            }
        }

        /// <summary>
        /// for complete file dispatch custom flow
        /// such as GlobalSpawn > unfold load.Scene_name
        /// </summary>
        public virtual void onAssignedToSlot()
        {
            // Each couple, in list order, pushes its blob to its attached serializer or lets the
            // blob react on its own. Couples without a blob do nothing.
            if (couples.Count > 0)
            {
                for (int i = 0; i < couples.Count; i++)
                {
                    var c = couples[i];
                    c.reactDeserialize();
                }
            }
        }

        //flavors

        public async void gather(Action<bool> onCompletion)
        {
            // Fire-and-forget wrapper: it gathers all couples with serializers kept and reports
            // through the callback whether anything was serialized.
            bool completed = await gather(string.Empty, false);
            onCompletion?.Invoke(completed);
        }


        public async UniTask<bool> gather(string filter = "", bool nullSerializorRefs = false)
        {
            onGatherStart();

            int cntSerialized = 0;
            // state holds progress text, such as 'gather 3/12', while the loop runs.
            this.state = "gather()";
            for (int i = 0; i < couples.Count; i++)
            {
                var c = couples[i];
                this.state = "gather " + i + "/" + couples.Count;


                if (c == null)
                {
                    UnityEngine.Debug.LogError("null couple ?");
                }
                else if (c.Uid == SaveCoupleBlob.suid_couple_issue) // ----------- undefined suid :/
                {
                    if (Terbosity.Save)
                        if (UnityEngine.Application.isEditor)
                        {
                            bool hasBlob = c.HasBlob;
                            bool hasSerializer = c.HasSerializerInstance;


                            UnityEngine.Debug.Log(c.stringify());
                        }
                    continue;
                }
                else if (c.HasSerializerInstance) // couple with serializer and uid filled ----- serialize in save file format layout
                {

                    // An empty filter gathers every couple with a serializer. Otherwise only
                    // couples whose uid contains the filter text are gathered.
                    if (string.IsNullOrEmpty(filter))
                    {
                    }
                    else if (c.containsUid(filter) == false)
                    {
                        continue;
                    }

                    if (c.HasSerializerInstance == false)
                    {
                        if (UnityEngine.Application.isEditor)
                        {
                            UnityEngine.Debug.LogError("(editor) missing serializer instance (destroyed but not unsub from save)");
                            UnityEngine.Debug.Log(c.stringify());
                        }
                        continue;
                    }

                    // The new blob replaces any blob the couple held, so the file reflects the
                    // serializer's current state. Couples without a serializer keep their loaded
                    // blob untouched.
                    var blob = c.ISerializer.serialize();
                    c.injectBlob(blob);
                    // Clearing the reference detaches the live object, so a later onAssignedToSlot
                    // makes the blob react on its own instead.
                    if (nullSerializorRefs) { c.clearSerializer(); }

                    cntSerialized++;


                    this.state = "gather.wait.frames";
                    // Pauses three frames on every tenth index, including index 0, and only when
                    // that index was serialized. For example, 25 couples that are all serialized
                    // pause at 0, 10 and 20, for nine frames in all.
                    if (i % 10 == 0)
                        await UniTask.DelayFrame(3, PlayerLoopTiming.Update);
                }
            }



            // The file is marked dirty, and true is returned, only when at least one couple was
            // serialized.
            if (cntSerialized > 0) { setDirty($"gather.{filter}.serialized x{cntSerialized}"); }

            await UniTask.NextFrame();

            onGatherEnd();

            return cntSerialized > 0;
        }

        protected virtual void onGatherStart() { }
        protected virtual void onGatherEnd() { }

        /// <summary>
        /// Matches with 'is', so blobs of subclasses of T are included, in couple order.
        /// </summary>
        public T[] getBlobs<T>() where T : iSaveBlob
        {
            List<T> found = new List<T>();
            foreach (var couple in couples)
            {
                if (couple.HasBlob)
                {
                    iSaveBlob blob = couple.IBlob;
                    if (blob is T)
                    {
                        found.Add((T)blob);
                    }
                }
            }

            return found.ToArray();
        }
        /// <summary>
        /// Returns the first blob assignable to T, or default (null for class types) when none
        /// matches.
        /// </summary>
        public T getBlob<T>() where T : iSaveBlob
        {
            foreach (var couple in couples)
            {
                if (couple.HasBlob)
                {
                    iSaveBlob blob = couple.IBlob;
                    if (blob is T)
                    {
                        return (T)blob;
                    }
                }
            }

            return default;
        }

        /// <summary>
        /// fetch instance in couples
        /// limitation : narrow mode (not polyvalent with inheritance, exact type search only)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T getCoupleInstance<T>()
        {
            // The type's full name is used as the uid, so this finds only blobs stored under that
            // exact string, not by type match.
            return (T)getCoupleInstance(typeof(T).ToString());
        }
        public T getCoupleInstance<T>(string suid) where T : iSaveBlob
        {
            return (T)getCoupleInstance(suid);
        }
        public iSaveBlob getCoupleInstance(string suid)
        {
            SaveCoupleBlob c = getCouple(suid);
            if (c != null)
                return c.IBlob;
            return null;
        }
        /// <summary>
        /// fetch instances iteratively (not only polyvalent but can access diff instance of similar type)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> getCoupleInstances<T>() where T : iSaveBlob
        {
            // Unlike getCoupleInstance, this filters by type, so several blobs of the same or
            // derived types are all returned.
            var serialInstances = getCoupleInstances();
            List<T> found = new List<T>();
            foreach (var instance in serialInstances)
            {
                if (instance is T)
                {
                    T narrow = (T)instance;
                    found.Add(narrow);
                }
            }
            return found;
        }
        iSaveBlob[] getCoupleInstances()
        {
            List<iSaveBlob> returned = new List<iSaveBlob>();
            foreach (var couple in couples)
            {
                if (couple.HasBlob)
                {
                    returned.Add(couple.IBlob);
                }
            }
            return returned.ToArray();
        }


        /// <summary>
        /// immediate return if only w/ matching uid
        /// else it iterates fully then return null (miss)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public SaveCoupleBlob getCouple(string uid)
        {
            for (int i = 0; i < couples.Count; i++)
            {
                // Uid resolves from the blob first, then from the serializer, so a couple can
                // match through either side.
                if (couples[i].Uid == uid)
                {
                    return couples[i];
                }
            }
            return null;
        }

        public virtual void clear(string infoContext)
        {
            // Each couple is destroyed before the list is emptied. Then the mandatory default data
            // is injected again and the file is marked dirty.
            for (int i = 0; i < couples.Count; i++)
            {
                couples[i].destroy();
                couples[i] = null;
            }
            couples.Clear();
            this.injectDefaultData();
            setDirty("clear");
        }

        public void injectDefaultData()
        {
            GuardianData.Instance.injectMandatoryData();
        }

        public void clearPattern(string pattern)
        {
            for (int i = 0; i < couples.Count; i++)
            {
                // Stepping i back after RemoveAt re-checks the slot the next couple shifted into:
                // removing index 2 makes the old index 3 the new 2. Unlike clear, this does not
                // mark the file dirty.
                if (couples[i].Uid.Contains(pattern))
                {
                    couples.RemoveAt(i);
                    i--;
                }
            }
        }

        public int indexOfUid(string uid)
        {
            for (int i = 0; i < couples.Count; i++)
            {
                if (couples[i].Uid == uid)
                {
                    return i;
                }
            }
            return -1;
        }
        public int indexOfInstance(iSaveBlob instance)
        {
            for (int i = 0; i < couples.Count; i++)
            {
                if (couples[i].match(instance))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool hasCouple(string uid)
        {
            for (int i = 0; i < couples.Count; i++)
            {
                if (couples[i].Uid == uid)
                {
                    return true;
                }
            }
            return false;
        }


        public void injectSerializer(iSaveSerializer serializer)
        {
            string uid = serializer.GetSerialUid();
            // Uids shorter than two characters are ignored without a log and get no couple.
            if (uid.Length < 2) { return; }

            SaveCoupleBlob couple = null;
            couple = getCouple(uid);

            if (couple == null)
            {
                couple = new SaveCoupleBlob(uid);
                couples.Add(couple);
            }

            // Only the serializer reference is swapped in. A blob already loaded into the couple
            // stays, so it can be handed back to the new serializer. Registering does not mark the
            // file dirty.
            var linked = couple.match(serializer);
            if (linked == false)
            {
                couple.replace(serializer);
            }
        }

        void promptIssue(iSaveSerializer serializer)
        {
            string uid = serializer.GetSerialUid();
            // Logs diagnostics for a uid shorter than two characters, with hints for factory
            // objects and TiniesMiomeObject serializers.
            if (uid.Length < 2)
            {
                Debug.LogWarning("save.inject : injected object " + serializer + " has malformed uid = " + uid);
                Debug.LogWarning("info : concerned serializer : " + serializer, serializer as UnityEngine.Object);
                if (serializer is iTiniesFactoryObject ofo)
                    Debug.LogWarning("info : target is a factory object, those might have specific flow before a valid UID is generated");
                if (serializer as TiniesMiomeObject != null)
                    Debug.LogWarning("info : target is MiomeObject, those might need to setupEarly to have valid prefix");
            }
        }


        public bool injectBlob(iSaveBlob blob)
        {
            // Either creates a couple or replaces the blob of the existing couple with the same
            // uid. Both paths mark the file dirty and return true.
            SaveCoupleBlob couple = getCouple(blob.GetSerialUid());
            if (couple == null)
            {
                couple = new SaveCoupleBlob(blob.GetSerialUid());
                couples.Add(couple);
                couple.injectBlob(blob);
                this.setDirty("+ *new* couple, blob:" + blob.GetSerialUid());
            }
            else
            {
                bool hadBlob = couple.HasBlob;
                couple.injectBlob(blob);
                this.setDirty("    ~blob:" + blob.GetSerialUid());
            }
            return true;
        }


        public void removeAt(int index)
        {
            var c = couples[index];
            couples.RemoveAt(index);
        }

        public void removeByBlob(iSaveBlob blob)
        {
            int i = 0;
            // i-- followed by i++ keeps the index in place after a removal, so every couple whose
            // blob uid matches is removed, not just the first.
            while (i < couples.Count)
            {
                if (couples[i].match(blob))
                {
                    couples.RemoveAt(i);
                    i--;
                }
                i++;
            }
        }

        public string stringifyOneLiner()
        {
            string msg = "file:" + FileName;
            if (string.IsNullOrEmpty(FileName))
                msg = "file:-none-";
            else
            {
                msg += " (couples x" + couples.Count + ")";
            }
            return msg;
        }

        public string stringify()
        {
            if (couples == null)
                return "couples array null : not ready";
            if (couples.Count <= 0)
                return "couples array empty : nothing sub yet";

            string msg = "couples x" + couples.Count;
            for (int i = 0; i < couples.Count; i++)
            {
                var couple = couples[i];
                msg += "\n";
                msg += couple.stringify();
            }
            return msg;
        }

        public void deserialSpecific(iSaveSerializer ser)
        {
            foreach (var couple in couples)
            {
                if (couple == null) continue;

                // Stops at the first couple holding this exact serializer reference.
                if (couple.match(ser))
                {
                    ser.deserialize(couple.IBlob);
                    return;
                }
            }
        }

        public void deserialMiome(string filter)
        {
            foreach (var couple in couples)
            {
                // Every couple whose uid contains the filter and has a serializer gets its blob
                // pushed back. Couples without a serializer are passed over.
                if (couple.containsUid(filter))
                {
                    if (couple.HasSerializerInstance == false)
                    {
                        if (Application.isEditor)
                        {
                        }
                    }
                    else
                    {
                        couple.ISerializer.deserialize(couple.IBlob);
                    }
                }
            }
        }
        #region FETCH

        /// <summary>
        /// !SaveMgr.HasSave returns default(TFeature) : equivalent of 0 
        /// else retrieve single blob of type TFeature, if none is found it s newly created
        /// (yet not yet saved if player does not interact)
        /// </summary>
        /// <typeparam name="TFeature"></typeparam>
        /// <returns></returns>
        public static TFeature Fetch<TFeature>() where TFeature : iSaveBlob
        {
            TFeature out_feature;
            out_feature = default;

            // Without an active save the result is default, which is null for class types.
            if (!SaveMgr.HasSave) { return out_feature; }

            out_feature = SaveMgr.SaveActive.getBlob<TFeature>();

            // A fresh instance needs a public parameterless constructor and is not added to the
            // couples. It is stored only once it is passed to injectBlob.
            if (out_feature == null) { out_feature = System.Activator.CreateInstance<TFeature>(); }



            return out_feature;
        }

        #endregion


        public override string ToString()
        {
            return base.ToString() + ":" + serial_version;
        }
    }

}
