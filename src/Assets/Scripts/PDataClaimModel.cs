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
        bool flag = d.ContainsKey("ID");
        if (flag)
        {
            this.ID = (string)d["ID"];
        }
        bool flag2 = d.ContainsKey("eventID");
        if (flag2)
        {
            this.eventID = (string)d["eventID"];
        }
        bool flag3 = d.ContainsKey("eventTheme");
        if (flag3)
        {
            this.eventTheme = (string)d["eventTheme"];
        }
        bool flag4 = d.ContainsKey("rewardType");
        if (flag4)
        {
            this.rewardType = (string)d["rewardType"];
        }
        bool flag5 = d.ContainsKey("rewardValue");
        if (flag5)
        {
            this.rewardValue = (int)d["rewardValue"];
        }
    }

    public void ImportClaimsDataFromDictionary(Dictionary<string, object> d)
    {
        bool flag = d.ContainsKey("ID") && d["ID"] != null;
        if (flag)
        {
            this.ID = d["ID"].ToString();
        }
        bool flag2 = d.ContainsKey("eventID") && d["eventID"] != null;
        if (flag2)
        {
            this.eventID = d["eventID"].ToString();
        }
        bool flag3 = d.ContainsKey("eventTheme") && d["eventTheme"] != null;
        if (flag3)
        {
            this.eventTheme = d["eventTheme"].ToString();
        }
        bool flag4 = d.ContainsKey("rewardType") && d["rewardType"] != null;
        if (flag4)
        {
            this.rewardType = d["rewardType"].ToString();
        }
        string valueKey = d.ContainsKey("rewardValue") ? "rewardValue" : "value";
        bool flag5 = d.ContainsKey(valueKey) && d[valueKey] != null;
        if (flag5)
        {
            this.rewardValue = int.Parse(d[valueKey].ToString());
        }
    }
}
