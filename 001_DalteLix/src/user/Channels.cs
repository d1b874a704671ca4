/*
 * Models user settings as named channels backed by MgrUserSettings and keyed by their uid. A typed
 * channel loads its stored value on construction without applying it. set writes the value to the
 * settings store, keeps it in memory and, when asked, applies it and raises onValueChanged. Clear
 * deletes the PlayerPrefs key and falls back to the default, and Apply re-runs the subclass's
 * apply step; both are noted in DebugUserSettings when an instance exists.
 */
using fwp.settings;
using System;
using UnityEngine;

namespace user
{
    public abstract class Channel
    {
        protected string uid;

        protected abstract void doApply();

        public abstract void SetDefault();

        protected abstract void doClear();

        public Channel(string key)
        {
            uid = key;
        }



        public void Apply()
        {
            // Apply is recorded in DebugUserSettings only when its instance exists. doApply runs
            // either way.
            var tab = DebugUserSettings.instance;
            if (tab != null)
            {
                var context = this;
                string typeNick = (this is null) ? null : context.ToString();
                tab.add(typeNick + ".apply");
            }
            doApply();
        }

        public void Clear()
        {
            doClear();
            var ts = DebugUserSettings.instance;
            if (ts == null) return;
            ts.add("clear:" + (this is null ? null : ToString()));
        }

        public override string ToString()
        {
            return uid;
        }

        public virtual string stringify()
        {
            return ToString();
        }
    }


    public abstract class ChannelValue<T> : Channel
    {
        protected T value;

        public event Action<T> onValueChanged;

        protected abstract T record();

        public ChannelValue(string key) : base(key)
        {
            // prime runs before the stored value is read, so subclasses can prepare any state that
            // record or getDefault need.
            prime();

            // Through the typed set override, this writes the loaded value back to the store. With
            // alsoApply false nothing is applied and no event fires, so Apply has to be called
            // separately.
            this.set(this.record(), false);

            if (Terbosity.IsToggled(TerbositySection.config))
                Debug.Log("conf." + uid + "~  " + this.ToString());
        }

        protected virtual void prime() { }

        public override void SetDefault()
        {
            set(getDefault(), true);
        }

        protected override void doClear()
        {
            PlayerPrefs.DeleteKey(this.uid);
            PlayerPrefs.Save();
            // SetDefault then stores the default through MgrUserSettings and applies it.
            this.SetDefault();
        }

        public T get()
        {
            return value;
        }

        public virtual void set(T nVal, bool alsoApply = true)
        {
            value = nVal;
            if (Terbosity.IsToggled(TerbositySection.config))
                Debug.Log("conf." + uid + ".set=" + nVal);

            // doApply runs before onValueChanged, so listeners are called after the subclass has
            // applied the value.
            if (alsoApply)
            {
                doApply();
                if (onValueChanged != null)
                    onValueChanged(value);
            }
        }

        protected virtual T getDefault()
        {
            return default(T);
        }


        public override string ToString()
        {
            // Gives 'uid:value', for example 'volume:0.5'.
            return base.ToString() + ":" + value;
        }
    }

    public abstract class ChannelBool : ChannelValue<bool>
    {
        public ChannelBool(string key) : base(key)
        {
        }

        protected override bool record()
        {
            return MgrUserSettings.getBool(this.uid, getDefault());
        }

        public override void set(bool nVal, bool alsoApply=true)
        {
            // Persists before the in-memory value is updated, so the store holds nVal even when
            // alsoApply is false.
            MgrUserSettings.setBool(uid, nVal);

            base.set(nVal, alsoApply);
        }
    }

    public abstract class ChannelFloat : ChannelValue<float>
    {
        public ChannelFloat(string key) : base(key)
        {
        }

        protected override float record()
        {
            return MgrUserSettings.getFloat(this.uid, getDefault());
        }

        public override void set(float nVal, bool alsoApply = true)
        {
            MgrUserSettings.setFloat(uid, nVal);

            base.set(nVal, alsoApply);
        }
    }

    public abstract class ChannelString : ChannelValue<string>
    {
        public ChannelString(string key) : base(key)
        {
        }

        protected override string record()
        {
            return MgrUserSettings.getString(this.uid, getDefault());
        }

        public override void set(string nVal, bool alsoApply = true)
        {
            MgrUserSettings.setString(uid, nVal);
            base.set(nVal, alsoApply);
        }
    }

    public abstract class ChannelInt : ChannelValue<int>
    {
        public ChannelInt(string key) : base(key)
        {
        }

        protected override int record()
        {
            return MgrUserSettings.getInt(this.uid, getDefault());
        }

        public override void set(int nVal, bool alsoApply = true)
        {
            MgrUserSettings.setInt(uid, nVal);
            base.set(nVal, alsoApply);
        }
    }

    public abstract class ChannelVector2 : ChannelValue<string>
    {
        protected const string separator = "x";
        public ChannelVector2(string key) : base(key)
        {
        }

        /// <summary>
        /// Parses on every access from a 'WxH' string: '1920x1080' gives x 1920 and y 1080. A value
        /// without the separator, or with non-digits, makes the parse or the index throw.
        /// </summary>
        public int x { get { return int.Parse(value.Split(separator)[0]); } }
        public int y { get { return int.Parse(value.Split(separator)[1]); } }

        public Vector2 vec2 { get { return new Vector2(x, y); } }

        protected override string getDefault()
        {
            // The default '0x0' keeps x and y parseable before anything is stored.
            return "0x0";
        }

        protected override string record()
        {
            return MgrUserSettings.getString(this.uid, getDefault());
        }

        public override void set(string nVal, bool alsoApply = true)
        {
            MgrUserSettings.setString(uid, nVal);
            base.set(nVal, alsoApply);
        }
    }
}
