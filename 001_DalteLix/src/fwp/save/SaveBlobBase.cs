/*
 * Defines the base for save data blobs. Each blob takes its uid from the serializer that created
 * it, starts dirty, and reports to the active save whenever it is flagged dirty again. The bool,
 * int and string subclasses each hold one value and add it to the base debug text, which
 * stringify(bool) caches until it is asked to refresh.
 */
using System;
using UnityEngine;

namespace fwp.save
{
    [System.Serializable]
    public abstract class SaveBlobBase : iSaveBlob, iSaveSignature
    {
        public string uid;

        private bool _dirty;


        /// <summary>
        /// Setting true passes the blob's type name as context to SaveMgr.SaveActive.setDirty, so
        /// the active save is marked for re-save. Setting false only clears the local flag.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _dirty;

            }
            set
            {
                _dirty = value;
                if (_dirty)
                    SaveMgr.SaveActive.setDirty(this.GetType().ToString());
            }
        }

        /// <summary>
        /// Cache for the debug text. It stays stale after value changes until stringify(true) is
        /// called.
        /// </summary>
        string str = null;

        public SaveBlobBase(iSaveSerializer serializer)
        {
            this.uid = serializer.GetSerialUid();

            // Assigned to the field directly, so construction does not notify the active save.
            this._dirty = true;
        }

        public virtual string getSerialCategory() { return null; }

        public string GetSerialUid()
        {
            return uid;
        }

        /// <summary>
        /// invoked when deserial happens but just AFTER, aka when we do have a serial instance registered in this couple
        /// </summary>
        public virtual void reactDeserialization() { }

        public virtual void resetData()
        {

        }

        public virtual void debugData()
        {

        }

        public string stringify(bool refresh)
        {
            if (refresh || str == null)
                str = stringify();
            return str;
        }

        protected virtual string stringify()
        {
            return "#" + uid;
        }
    }
    [System.Serializable]
    public abstract class SaveSingleBool : SaveBlobBase
    {
        protected bool flag;

        public bool Is(bool state) { return flag == state; }
        public bool Set(bool unlocked) { return flag = unlocked; }
        public bool Get() { return flag; }
        public SaveSingleBool(iSaveSerializer serializer) : base(serializer)
        {
          
        }

        protected override string stringify()
        {
            return base.stringify() + " +flag?" + flag;
        }

   
    }
    [System.Serializable]
    public class SaveIntState : SaveBlobBase
    {
        [SerializeField] int state;

        public SaveIntState(iSaveSerializer serializer) : base(serializer)
        {
          
        }

        /// <summary>
        /// Post-increment: it returns the value before the bump, so from 4 it returns 4 and stores
        /// 5.
        /// </summary>
        public int Inc() { return state++; }
        public void Set(int qty) { this.state = qty; }
        public int Get() { return state; }

        protected override string stringify()
        {
            return base.stringify() + " +int:" + state;
        }
    }
    [System.Serializable]
    public class SaveStringState : SaveBlobBase
    {
        [SerializeField] public string state;

        public SaveStringState(iSaveSerializer serializer) : base(serializer)
        {
           
        }

        protected override string stringify()
        {
            return base.stringify() + " +string:" + state;
        }
    }
}
