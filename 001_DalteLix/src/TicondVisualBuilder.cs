/*
 * Builds a Ticond visual through chained calls on one Transform, which is taken from the
 * TransformDispenser singleton and given back to it on recycle. Each Add method asks the Builder
 * base for a piece named by a string, with "ticond" given as the resources folder, then fills that
 * piece's TextMeshPro labels. When no piece comes back, the call changes nothing and still returns
 * the builder, so the chain goes on.
 */
using DalteLix.Builder;
using DalteLix.Singleton;
using TMPro;
using UnityEngine;

public class TicondVisualBuilder : Builder<Transform>
{
    public TicondVisualBuilder Init()
    {
        base.Init();
        return this;
    }

    protected override Transform CreateBlankProduct() {
        return SingletonMono<TransformDispenser>.instance.Get();
    }

    protected override string GetRessourcesFolder() {
        return "ticond";
    }

    public TicondVisualBuilder SetSize(Vector2 value)
    {
        // Scales rather than resizes, and z stays 1: a value of (2, 1) doubles the width and keeps
        // the height and depth.
        product.localScale = new Vector3(value.x, value.y, 1);
        return this;
    }

    public TicondVisualBuilder AddFrame() {
        AddGameObjectOfType("frame");
        return this;
    }

    public TicondVisualBuilder AddIcon(string iconName) {
        AddGameObjectOfType(iconName);
        return this;
    }

    public TicondVisualBuilder AddNumber(float value) {
        var instance = AddGameObjectOfType("number");
        if(instance != null)
        {
            // Uses the current culture's number format, so 2.5 may print as "2,5".
            instance.GetComponentInChildren<TextMeshPro>().text = value.ToString();
        }
        return this;
    }

    public TicondVisualBuilder AddFraction(int numerator, int denominator) {
        var instance = AddGameObjectOfType("fraction");
        if(instance != null)
        {
            // Relies on the order of the piece's TextMeshPro children: the first one found gets
            // the numerator and the second the denominator. The giga and collectable pieces below
            // follow the same rule.
            var texts = instance.GetComponentsInChildren<TextMeshPro>();
            texts[0].text = numerator.ToString();
            texts[1].text = denominator.ToString();
        }
        return this;
    }

    public TicondVisualBuilder AddComparisonOperator(NumberComparator.Operator value) {
        var instance = AddGameObjectOfType("operator");
        if(instance != null)
        {
            instance.GetComponentInChildren<TextMeshPro>().text = value.ToSymbol();
        }
        return this;
    }

    public TicondVisualBuilder AddTiniesFraction(int numerator, int denominator)
    {
        var instance = AddGameObjectOfType("giga");
        if (instance != null)
        {
            var texts = instance.GetComponentsInChildren<TextMeshPro>();
            texts[0].text = numerator.ToString();
            texts[1].text = denominator.ToString();
        }
        return this;
    }

    public TicondVisualBuilder AddCollectableFraction(int numerator, int denominator)
    {
        var instance = AddGameObjectOfType("collectable");
        if (instance != null)
        {
            var texts = instance.GetComponentsInChildren<TextMeshPro>();
            texts[0].text = numerator.ToString();
            texts[1].text = denominator.ToString();
        }
        return this;
    }

    protected override void RecycleRootProduct(Transform product) {
        SingletonMono<TransformDispenser>.instance.Recycle(product);
    }
}
