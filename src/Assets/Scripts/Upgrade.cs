/// <summary>
/// A cash or bonds upgrade of the Cash screen: multiplies the profit (or the speed, or lowers the price)
/// of one business (GeneratorIndex) or of all of them, by Multiplier.
/// </summary>
public class Upgrade : Buyable
{
    public double Multiplier;

    public Upgrade()
    {
        // Starts at 1, which changes nothing until a real multiplier is set.
        this.Multiplier = 1.0;
    }
}
