/// <summary>
/// Links a challenge ID to a reward kind and an integer amount.
/// </summary>
public class EventRewardModel
{
    public enum RewardType
    {
        DIAMONDS,
        CHIPS,
        MULTIPLIER,
        HOURS
    }

    public string challengeID;

    public EventRewardModel.RewardType type;

    public int value;
}
