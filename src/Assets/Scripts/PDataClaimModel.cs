/*
 * Serializable record of an event reward claim: challenge ID, event ID, theme, reward type and
 * integer value. It can be built from a string dictionary, such as the one from
 * EventChallengeModel.ExportReward. It exports to an object dictionary and imports from one in two
 * ways. ImportFromDat expects exact string and int values. ImportClaimsDataFromDictionary converts
 * through text and skips nulls.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PDataClaimModel
{
    public string ID;

    public string eventID;

    public string eventTheme;

    public string rewardType;

    public int rewardValue;

    private Dictionary<string, object> d;

    public PDataClaimModel()
    {
        this.ID = string.Empty;
        this.eventID = string.Empty;
        this.eventTheme = string.Empty;
        this.rewardType = string.Empty;
        this.rewardValue = 0;
    }

    /// <summary>
    /// All five keys are required. rewardValue must be integer text, or int.Parse throws
    /// FormatException.
    /// </summary>
    public PDataClaimModel(Dictionary<string, string> values)
    {
        this.ID = values["ID"];
        this.eventID = values["eventID"];
        this.eventTheme = values["eventTheme"];
        this.rewardType = values["rewardType"];
        this.rewardValue = int.Parse(values["rewardValue"]);
    }

    public Dictionary<string, object> ExportToDictionary()
    {
        // A fresh dictionary is built on each call and also kept in the private field, so the
        // caller receives the stored instance.
        this.d = new Dictionary<string, object>();
        this.d.Add("ID", this.ID);
        this.d.Add("eventID", this.eventID);
        this.d.Add("eventTheme", this.eventTheme);
        this.d.Add("rewardType", this.rewardType);
        this.d.Add("rewardValue", this.rewardValue);
        return this.d;
    }

    public void ImportFromDat(Dictionary<string, object> d)
    {
        if (d.ContainsKey("ID"))
        {
            this.ID = (string)d["ID"];
        }
        if (d.ContainsKey("eventID"))
        {
            this.eventID = (string)d["eventID"];
        }
        if (d.ContainsKey("eventTheme"))
        {
            this.eventTheme = (string)d["eventTheme"];
        }
        if (d.ContainsKey("rewardType"))
        {
            this.rewardType = (string)d["rewardType"];
        }
        if (d.ContainsKey("rewardValue"))
        {
            // The unboxing cast needs a boxed int, so a boxed long throws InvalidCastException.
            this.rewardValue = (int)d["rewardValue"];
        }
    }

    public void ImportClaimsDataFromDictionary(Dictionary<string, object> d)
    {
        if (d.ContainsKey("ID") && d["ID"] != null)
        {
            this.ID = d["ID"].ToString();
        }
        if (d.ContainsKey("eventID") && d["eventID"] != null)
        {
            this.eventID = d["eventID"].ToString();
        }
        if (d.ContainsKey("eventTheme") && d["eventTheme"] != null)
        {
            this.eventTheme = d["eventTheme"].ToString();
        }
        if (d.ContainsKey("rewardType") && d["rewardType"] != null)
        {
            this.rewardType = d["rewardType"].ToString();
        }
        // Falls back to the key value when rewardValue is absent. For example, {"value": 5} sets
        // rewardValue to 5.
        string valueKey = d.ContainsKey("rewardValue") ? "rewardValue" : "value";
        if (d.ContainsKey(valueKey) && d[valueKey] != null)
        {
            this.rewardValue = int.Parse(d[valueKey].ToString());
        }
    }
}
