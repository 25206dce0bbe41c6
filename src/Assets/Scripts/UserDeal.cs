/// <summary>
/// A deal the player has taken: the business (GeneratorIndex) earns Multiplier times its profit until ExpireTime
/// (seconds since 1970-01-01 UTC, as Renmera_script.GetSecondsNow). DealId is the deal's Deal.dealtoken.
/// </summary>
public class UserDeal
{
    public string DealId;

    public double ExpireTime;

    public int GeneratorIndex;

    public int Multiplier;

    public UserDeal()
    {
        this.DealId = string.Empty;
        // Starts at 1, so a deal whose multiplier is never set leaves the profit as it was.
        this.Multiplier = 1;
    }
}
