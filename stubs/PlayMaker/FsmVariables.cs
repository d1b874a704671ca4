// Stand-in for PlayMaker's FSM variables (NamedVariable, FsmBool, FsmFloat, ..., FsmVariables): they hold and return their values.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        protected NamedVariable()
        {
            Name = "";
        }

        protected NamedVariable(string name)
        {
            Name = name ?? "";
            UseVariable = Name.Length > 0;
        }

        public string Name { get; set; }

        public bool UseVariable { get; set; }

        public bool IsNone => UseVariable && string.IsNullOrEmpty(Name);

        internal NamedVariable Copy() => (NamedVariable)MemberwiseClone();
    }

    public class FsmBool : NamedVariable
    {
        public FsmBool() { }

        public FsmBool(string name) : base(name) { }

        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };

        public override string ToString() => Value.ToString();
    }

    public class FsmFloat : NamedVariable
    {
        public FsmFloat() { }

        public FsmFloat(string name) : base(name) { }

        public float Value { get; set; }

        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };

        public override string ToString() => Value.ToString();
    }

    public class FsmInt : NamedVariable
    {
        public FsmInt() { }

        public FsmInt(string name) : base(name) { }

        public int Value { get; set; }

        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };

        public override string ToString() => Value.ToString();
    }

    public class FsmString : NamedVariable
    {
        public FsmString() { }

        public FsmString(string name) : base(name) { }

        public string Value { get; set; } = "";

        public static implicit operator FsmString(string value) => new FsmString { Value = value };

        public override string ToString() => Value;
    }

    public class FsmVector2 : NamedVariable
    {
        public FsmVector2() { }

        public FsmVector2(string name) : base(name) { }

        public Vector2 Value { get; set; }

        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };

        public override string ToString() => Value.ToString();
    }

    public class FsmColor : NamedVariable
    {
        public FsmColor() { }

        public FsmColor(string name) : base(name) { }

        public Color Value { get; set; }

        public static implicit operator FsmColor(Color value) => new FsmColor { Value = value };

        public override string ToString() => Value.ToString();
    }

    public class FsmObject : NamedVariable
    {
        public FsmObject() { }

        public FsmObject(string name) : base(name) { }

        public UnityEngine.Object Value { get; set; }

        public static implicit operator FsmObject(UnityEngine.Object value) => new FsmObject { Value = value };

        public override string ToString() => Value == null ? "None" : Value.ToString();
    }

    public class FsmGameObject : NamedVariable
    {
        public FsmGameObject() { }

        public FsmGameObject(string name) : base(name) { }

        public GameObject Value { get; set; }

        public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };

        public override string ToString() => Value == null ? "None" : Value.ToString();
    }

    // The variables of an FSM are declared in the editor; here a lookup by name declares the one it does not find.
    public class FsmVariables
    {
        internal readonly List<NamedVariable> m_Variables = new List<NamedVariable>();

        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);

        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);

        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);

        T Get<T>(string name) where T : NamedVariable, new()
        {
            foreach (NamedVariable v in m_Variables)
            {
                if (v is T found && v.Name == name)
                {
                    return found;
                }
            }
            T created = new T { Name = name, UseVariable = true };
            m_Variables.Add(created);
            return created;
        }
    }
}
