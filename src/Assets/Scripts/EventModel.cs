/*
 * Holds the timing and sell-empire settings of an event, along with its challenges. It converts
 * between the player's total amount and bonds with the formula bonds = round(150 * sqrt(amount /
 * 1e15)). CalculateBonds applies this formula forward and subtracts bonds already claimed in this
 * event. CalculateNextSellEmpire works the other way, from a bond target to the amount needed.
 * Both read the player's event-level data through MainController.instance, keyed by
 * EventData.eventid.
 */
using RalreTro.ClientModels;
using System;
using System.Collections.Generic;

public class EventModel
{
    public enum EventType
    {
        LEVEL,
        SEASON,
        GAME
    }

    public EventItem EventData;

    public double dateInitTimeStamp;

    public double dateEndTimeStamp;

    public bool isLoaded;

    public int sellEmpireThieveTime;

    public int sellEmpireInitialBonds;

    public int sellEmpireMultiplierBonds;

    public float sellEmpireBondRatio;

    public EventChallengeModel[] challenges;

    public EventChallengeModel[] sellEmpireChallenges;

    public Dictionary<EventChallengeModel.ChallengeType, int> challengesNumber;

    private double _availableBonds;

    public double neededBondsNextSellEmpire;

    public double neededAmountNextSellEmpire;

    public double currentThieveTime;

    public PDataClaimModel ExportChallengeRewards(string challengeID)
    {
        for (int i = 0; i < this.challenges.Length; i++)
        {
            if (this.challenges[i].ID == challengeID)
            {
                return this.challenges[i].ExportReward();
            }
        }
        return null;
    }

    public double CalculateBonds(bool getNewBondsToClaim = true)
    {
        // Example: a TotalAmount of 4e15 gives sqrt(4) = 2, so 150 * 2 = 300 bonds.
        this._availableBonds = Math.Round(150.0 * Math.Sqrt(NewLevelController.TotalAmount / 1000000000000000.0));
        if (getNewBondsToClaim)
        {
            // The lifetime claimed bonds are subtracted and the result is clamped at zero. For
            // example, 300 available with 350 claimed yields 0.
            this._availableBonds -= MainController.instance.PData.EventLevels[this.EventData.eventid].BondsClaimedLifeTime;
            if (this._availableBonds < 0.0)
            {
                this._availableBonds = 0.0;
            }
        }
        return this._availableBonds;
    }

    public void CalculateNextSellEmpire(int numsellempire)
    {
        if (MainController.instance.PData.EventLevels[this.EventData.eventid].BondsClaimedLifeTime == 0.0)
        {
            this.neededBondsNextSellEmpire = (double)this.sellEmpireInitialBonds;
        }
        else
        {
            // The initial bonds are multiplied by (multiplier + i) for each i below numsellempire.
            // With 100 initial bonds, a multiplier of 2 and 2 sell-empires, this gives 100 * 2 * 3
            // = 600.
            this.neededBondsNextSellEmpire = (double)this.sellEmpireInitialBonds;
            for (int i = 0; i < numsellempire; i++)
            {
                this.neededBondsNextSellEmpire *= (double)(this.sellEmpireMultiplierBonds + i);
            }
        }
        // This inverts the bond formula. 600 bonds give (600 / 150)^2 * 1e15 = 1.6e16.
        this.neededAmountNextSellEmpire = Math.Round(Math.Pow(this.neededBondsNextSellEmpire / 150.0, 2.0) * 1000000000000000.0, 0);
        // Converts the configured hours to seconds.
        this.currentThieveTime = (double)this.sellEmpireThieveTime * 60.0 * 60.0;
    }
}
