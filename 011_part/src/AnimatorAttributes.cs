using UnityEngine;

/// Base class for properties representing animator parameters
public abstract class AnimatorAttribute : PropertyAttribute
{
    /// Name of the chosen parameter (string attribute)
    public string animatorPropertyName { get; }

    /// Initializes a new instance of <see cref="AnimatorAttribute"/>
    protected AnimatorAttribute(string animatorPropertyName)
    {
        // The name is stored as given, with no check that the parameter exists; a null or empty
        // name is kept too.
        this.animatorPropertyName = animatorPropertyName;
    }
}

/// A bool value that matches an existing Mecanim bool parameter.
public class AnimatorBoolAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorBoolAttribute"/>
    public AnimatorBoolAttribute(string animatorPropertyName) : base(animatorPropertyName)
    {
    }
}

/// A float value that matches an existing Mecanim float parameter.
public class AnimatorFloatAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorFloatAttribute"/>
    public AnimatorFloatAttribute(string animatorPropertyName) : base(animatorPropertyName)
    {
    }
}

/// An int value that matches an existing Mecanim int parameter.
public class AnimatorIntAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorIntAttribute"/>
    public AnimatorIntAttribute(string animatorPropertyName) : base(animatorPropertyName)
    {
    }
}

/// An index field that matches an existing Mecanim layer.
public class AnimatorLayerAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorLayerAttribute"/>
    public AnimatorLayerAttribute(string animatorPropertyName) : base(animatorPropertyName)
    {
    }
}

/// An index field that matches an existing Mecanim state.
/// the layer can be an properties that's value is set trough the inspector, or an inline value.
public class AnimatorStateAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorStateAttribute"/>
    /// with a layer name that will be resolved before the property drawer
    public AnimatorStateAttribute(string animatorPropertyName, string layerPropertyName) : base(animatorPropertyName)
    {
        // This constructor leaves layer at its default of 0, so layerPropertyName is the only
        // layer source here.
        this.layerPropertyName = layerPropertyName;
    }

    /// Name of the field that holds the value of the layer instance used to fetch states
    public string layerPropertyName { get; }

    /// inline layer index, used as an alternative when no layer property name is provided
    public int layer { get; }

    /// Initializes a new instance of <see cref="AnimatorStateAttribute"/>
    /// with a constant known layer index
    public AnimatorStateAttribute(string animatorPropertyName, int layer) : base(animatorPropertyName)
    {
        // This constructor leaves layerPropertyName null, which is how the two ways of giving a
        // layer can be told apart.
        this.layer = layer;
    }
}

/// A trigger value that matches an existing Mecanim trigger parameter.
public class AnimatorTriggerAttribute : AnimatorAttribute
{
    /// Initializes a new instance of <see cref="AnimatorTriggerAttribute"/>
    public AnimatorTriggerAttribute(string animatorPropertyName) : base(animatorPropertyName)
    {
    }
}
