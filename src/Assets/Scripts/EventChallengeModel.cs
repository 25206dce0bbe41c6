/*
 * Models one event challenge together with its possible rewards and the GUI element that shows it.
 * It starts hidden and not done. ExportReward turns the first reward tied to this challenge into a
 * PDataClaimModel for claiming. SetToDone marks the challenge complete, records its ID in the
 * player's event-level data and updates the GUI.
 */
using System.Collections.Generic;
using UnityEngine;
public class EventChallengeModel
{
    public enum ChallengeType
    {
        CASH,
        OPEN,
        MANAGER,
        UPGRADE,
        EMPIRE
    }

    public string ID;

    public string eventID;

    public string eventTheme;

    public EventChallengeModel.ChallengeType type;

    public string titleID;

    public double value;

    public int priority;

    public int index;

    public EventRewardModel[] rewards;

    public ChallengeElementGUI myGUI;

    public string iconID;

    public bool isDone;

    public bool isVisible;

    public EventChallengeModel()
    {
        this.isDone = false;
        this.isVisible = false;
    }

    /// <summary>
    /// Scans rewards in order and uses the first whose challengeID matches this ID. It returns null
    /// when none matches. The rewards array must not be null.
    /// </summary>
    public PDataClaimModel ExportReward()
    {
        for (int i = 0; i < this.rewards.Length; i++)
        {
            if (this.rewards[i].challengeID == this.ID)
            {
                // Values go through strings because the PDataClaimModel constructor parses
                // rewardValue back to an int.
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    {
                        "ID",
                        this.ID
                    },
                    {
                        "eventID",
                        this.eventID
                    },
                    {
                        "eventTheme",
                        this.eventTheme
                    },
                    {
                        "rewardType",
                        this.rewards[i].type.ToString()
                    },
                    {
                        "rewardValue",
                        this.rewards[i].value.ToString()
                    }
                };
                PDataClaimModel result = new PDataClaimModel(values);
                return result;
            }
        }
        return null;
    }

    public void SetToDone(bool waitForOrdering = false)
    {
        this.isDone = true;
        this.isVisible = true;
        // The existence check stops repeated calls from adding the same ID twice to the level's
        // done list.
        if (!MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesDone.Exists((string item) => item == this.ID))
        {
            MainController.instance.PData.EventLevels[MainController.instance.levelID].ArrChallengesDone.Add(this.ID);
        }
        // myGUI must be assigned before this call.
        this.myGUI.SetToDone(waitForOrdering);
    }
}
