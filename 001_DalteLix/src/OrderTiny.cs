/// <summary>
/// An order handed to a tiny; the lowest priority yields to any other order.
/// </summary>
public class OrderTiny
{
    public int priority;
}
