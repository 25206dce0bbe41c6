/// <summary>
/// A Buyable subtype that adds a single double Value field.
/// </summary>
public class Manager : Buyable
{
    public double Value;
}
