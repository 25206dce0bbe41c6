/*
 * Plain data for one daily reward: day number, reward kind, secret flag and amount.
 */
using UnityEngine;
public class DailyReward
{
    public enum RewardType
    {
        CHIPS,
        DIAMONDS,
        BOOSTER,
        TIME
    }

    public int consecutiveDay;

    public DailyReward.RewardType rewardType;

    public bool isSecret;

    public int value;
}
