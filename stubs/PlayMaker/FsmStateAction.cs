// Stand-in for PlayMaker's FsmStateAction: the base of the actions a state runs (OnEnter, OnUpdate each frame until Finish, OnExit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        static readonly Dictionary<Type, FieldInfo[]> s_VariableFields = new Dictionary<Type, FieldInfo[]>();

        internal bool m_Awoken;
        internal bool m_Entered;

        public Fsm Fsm { get; internal set; }

        public FsmState State { get; internal set; }

        public GameObject Owner => Fsm?.GameObject;

        public bool Enabled { get; set; } = true;

        public bool Finished { get; set; }

        public virtual void Reset() { }

        public virtual void Awake() { }

        public virtual void OnEnter() { }

        /// <summary>
        /// PlayMaker actions also have OnFixedUpdate, OnLateUpdate and OnGUI hooks; this stub
        /// declares only OnUpdate, so an action overriding the others will not build against it.
        /// </summary>
        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        public void Finish()
        {
            Finished = true;
            Fsm?.ActionFinished(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Fsm.Owner.StartCoroutine(routine);

        // Unity's serializer never leaves a variable field null; an action made in code gets fresh ones for those left unset.
        internal void Init(Fsm fsm, FsmState state)
        {
            Fsm = fsm;
            State = state;
            foreach (FieldInfo f in VariableFields(GetType()))
            {
                if (f.GetValue(this) == null)
                {
                    f.SetValue(this, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                }
            }
        }

        // The copy's variable fields point at the copies in map: the FSM's variables, or new copies of its own values.
        internal FsmStateAction Copy(Dictionary<NamedVariable, NamedVariable> map)
        {
            FsmStateAction copy = (FsmStateAction)MemberwiseClone();
            copy.m_Awoken = false;
            copy.m_Entered = false;
            copy.Finished = false;
            foreach (FieldInfo f in VariableFields(GetType()))
            {
                object value = f.GetValue(copy);
                if (value is NamedVariable[] array)
                {
                    NamedVariable[] copies = (NamedVariable[])array.Clone();
                    for (int i = 0; i < copies.Length; i++)
                    {
                        copies[i] = CopyOf(copies[i], map);
                    }
                    f.SetValue(copy, copies);
                }
                else if (value is NamedVariable variable)
                {
                    f.SetValue(copy, CopyOf(variable, map));
                }
            }
            return copy;
        }

        static NamedVariable CopyOf(NamedVariable variable, Dictionary<NamedVariable, NamedVariable> map)
        {
            if (variable == null)
            {
                return null;
            }
            if (!map.TryGetValue(variable, out NamedVariable copy))
            {
                copy = variable.Copy();
                map[variable] = copy;
            }
            return copy;
        }

        static FieldInfo[] VariableFields(Type type)
        {
            if (!s_VariableFields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(FsmStateAction); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type v = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                        if (typeof(NamedVariable).IsAssignableFrom(v) && !v.IsAbstract && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                s_VariableFields[type] = fields;
            }
            return fields;
        }
    }
}
