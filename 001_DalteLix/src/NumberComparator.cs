/*
 * Holds a serializable comparison, an operator plus a float reference, and tests a number against
 * that reference. It also gives each operator a display symbol, which
 * TicondVisualBuilder.AddComparisonOperator prints.
 */
using System;

[Serializable]
public struct NumberComparator
{
    public enum Operator
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo
    }

    public Operator comparisonOperator;

    public float reference;

    /// <summary>Compare un nombre avec la référence *à droite*</summary>
    public bool Compare(float number)
    {
        // The tested number is the left operand: with GreaterThan and reference 3, Compare(5) is
        // true and Compare(3) is false. Equality is exact float equality, and a NaN number fails
        // every case except NotEqualTo.
        switch (comparisonOperator) {
            case Operator.EqualTo:
                return number == reference;
            case Operator.NotEqualTo:
                return number != reference;
            case Operator.GreaterThan:
                return number > reference;
            case Operator.GreaterThanOrEqualTo:
                return number >= reference;
            case Operator.LessThan:
                return number < reference;
            case Operator.LessThanOrEqualTo:
                return number <= reference;
            default:
                throw new NotImplementedException();
        }
    }
}

public static class OperatorExtensions
{
    public static string ToSymbol(this NumberComparator.Operator compOperator)
    {
        switch (compOperator) {
            case NumberComparator.Operator.EqualTo:
                return "=";
            case NumberComparator.Operator.NotEqualTo:
                return "≠";
            case NumberComparator.Operator.GreaterThan:
                return ">";
            case NumberComparator.Operator.GreaterThanOrEqualTo:
                return "≥";
            case NumberComparator.Operator.LessThan:
                return "<";
            case NumberComparator.Operator.LessThanOrEqualTo:
                return "≤";
            // Like Compare, this throws for any value outside the six declared operators.
            default:
                throw new NotImplementedException();
        }
    }

}
