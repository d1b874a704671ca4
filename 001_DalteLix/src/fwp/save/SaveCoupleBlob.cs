/*
 * Pairs one save entry's stored data blob with the live object that produces and consumes it. The
 * blob is the serialized part. The serializer reference is non-serialized, so after loading, a
 * couple holds only its blob until a serializer is attached with replace. Uid resolves from the
 * blob first, then from the serializer, and otherwise falls back to the '~' marker.
 * reactDeserialize pushes a loaded blob back to its serializer or, when none is attached, lets the
 * blob react on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace fwp.save
{

    [System.Serializable]
    public class SaveCoupleBlob
    {
        [SerializeField] object blob;

        [System.NonSerialized]
        iSaveSerializer serializer;

        public iSaveBlob IBlob { get { return blob as iSaveBlob; } }
        public bool HasBlob { get { return isNotNull(blob); } }

        public iSaveSerializer ISerializer { get { return serializer; } }
        public UnityEngine.Object OSerializer { get { return serializer as UnityEngine.Object; } }
        public bool HasSerializerInstance { get { return isNotNull(serializer); } }

        public string Uid
        {
            get
            {
                iSaveBlob ib = blob as iSaveBlob;
                if (ib != null)
                    return ib.GetSerialUid();
                if (HasSerializerInstance)
                    return serializer.GetSerialUid();
                return suid_couple_issue;
            }
        }

        List<string> debug_deets = new List<string>();

        public const string suid_couple_issue = "~";

        public SaveCoupleBlob(string suid)
        {
        }

        public bool match(iSaveBlob otherBlob)
        {
            // Compares by uid rather than by reference, so a freshly serialized blob matches the
            // couple holding an older blob for the same entry.
            return (blob as iSaveBlob).GetSerialUid() == otherBlob.GetSerialUid();
        }
        public bool match(iSaveSerializer serial)
        {
            // Reference comparison, since both sides are typed as the interface.
            return (this.serializer == serial);
        }

        public bool containsUid(string filter)
        {
            if (string.IsNullOrEmpty(Uid))
                return false;
            return Uid.Contains(filter);
        }

        public void injectBlob(iSaveBlob nBlob)
        {
            blob = nBlob;
        }

        public void replace(iSaveSerializer nSerializer)
        {
            serializer = nSerializer;
        }


        /// <summary>
        /// post serialization flow
        /// </summary>
        public void reactDeserialize()
        {
            iSaveBlob tiedBlob = blob as iSaveBlob;

            // Outside play mode nothing is pushed back, so editor-time deserialization leaves
            // serializers untouched.
            if (Application.isPlaying == false)
                return;

            if (tiedBlob == null)
            {
                return;
            }

            if (HasSerializerInstance)
            {
                serializer.deserialize(tiedBlob);
            }
            else
            {
                tiedBlob.reactDeserialization();
            }
        }

        public virtual void reactSubscription()
        {
        }

        public void clearSerializer()
        {
            serializer = null;
            if (TiniesStatics.IsDebug)
                this.addDeets("detaches serializer");
        }

        public void destroy()
        {
            if (debug_deets != null) debug_deets.Clear();
            debug_deets = null;
            serializer = null;
            blob = null;
        }

        public string stringify()
        {
            string msg = stringifyOneLiner();
            if (blob != null)
            {
                iSaveBlob blob = this.blob as iSaveBlob;
                if (blob != null)
                {
                    msg += "\nBLOB=" + blob.stringify(false);
                }
            }
            if (Application.isPlaying && debug_deets.Count > 0)
            {
                msg += "\n[DEETS]";
                foreach (var deet in debug_deets)
                {
                    msg += "\n> " + deet;
                }
            }
            return msg;
        }


        public string stringifyOneLiner()
        {
            string msg = "suid:" + Uid;
            if (msg == "~") { return msg; }

            if (HasBlob) msg += " +b (" + blob.GetType() + ")";
            if (HasSerializerInstance)
            {
                msg += " +s";
            }
            return msg;
        }

        /// <summary>
        /// Conditional: calls to this method are compiled only when the UNIYT_EDITOR symbol is
        /// defined. Otherwise the calls vanish, along with the evaluation of their argument.
        /// </summary>
        [Conditional("UNIYT_EDITOR")]
        void addDeets(string msg) // editor only
        {
            if (debug_deets == null)
                debug_deets = new List<string>();
            debug_deets.Add(msg);
        }

        /// <summary>
        /// For Unity objects, the overloaded == reports a destroyed object as null even though the
        /// C# reference is still set, so a serializer whose component was destroyed counts as
        /// absent. The 'is null' pattern bypasses that overload to test the raw reference. Plain
        /// objects fall through to an ordinary null check.
        /// </summary>
        public static bool isNotNull(object instance)
        {
            UnityEngine.Object uo = instance as UnityEngine.Object;
            if (!(uo is null))
            {
                if (uo == null) return false;
                if (uo is null) return false;
            }
            return instance != null;
        }
    }
}
