/*
 * Runtime state of one generator: its cost, benefit, timing, progress, upgrade count and
 * supervisor. Only the timing, progress, active flags and upgrade count go through dictionaries.
 * ExportToDictionary writes them. ImportFromDictionary reads them back and tolerates missing keys.
 * ImportFromDat reads them strictly and needs every key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

[Serializable]
public class Generator
{
    public string Description;

    public double CurrentBenefit;

    public double CurrentCost;

    public double CurrentCoeficient;

    public double CurrentTime;

    public double StartTimeFromBegin;

    public double StartTime;

    public double FinishTime;

    public bool Active;

    public double Progress;

    public int TotalUpgrades;

    public string Icon;

    public bool SupervisorActive;

    public double SupervisorCost;

    /// <summary>
    /// Export writes TotalUpgrades under the key TotalSeller, so both import methods read it back
    /// from that key.
    /// </summary>
    public Dictionary<string, object> ExportToDictionary()
    {
        // Casting to long drops fractions. For example, a Progress of 0.75 is saved as 0.
        return new Dictionary<string, object>
        {
            {
                "StartTime",
                (long)this.StartTime
            },
            {
                "FinishTime",
                (long)this.FinishTime
            },
            {
                "Active",
                this.Active
            },
            {
                "Progress",
                (long)this.Progress
            },
            {
                "TotalSeller",
                this.TotalUpgrades
            },
            {
                "SupervisorActive",
                this.SupervisorActive
            }
        };
    }

    /// <summary>
    /// Each key is optional, and a missing key leaves the field unchanged. Values are parsed from
    /// their text, so any boxed number type works, with double.Parse using the current culture.
    /// </summary>
    public void ImportFromDictionary(Dictionary<string, object> d)
    {
        if (d.ContainsKey("StartTime"))
        {
            this.StartTime = double.Parse(d["StartTime"].ToString());
        }
        if (d.ContainsKey("FinishTime"))
        {
            this.FinishTime = double.Parse(d["FinishTime"].ToString());
        }
        if (d.ContainsKey("Active"))
        {
            this.Active = Convert.ToBoolean(d["Active"]);
        }
        if (d.ContainsKey("Progress"))
        {
            this.Progress = double.Parse(d["Progress"].ToString());
        }
        if (d.ContainsKey("TotalSeller"))
        {
            this.TotalUpgrades = int.Parse(d["TotalSeller"].ToString());
        }
        if (d.ContainsKey("SupervisorActive"))
        {
            this.SupervisorActive = Convert.ToBoolean(d["SupervisorActive"]);
        }
    }

    /// <summary>
    /// Every key must exist. StartTime, FinishTime and Progress must be boxed longs, or the
    /// unboxing casts throw InvalidCastException.
    /// </summary>
    public void ImportFromDat(Dictionary<string, object> d)
    {
        this.StartTime = Convert.ToDouble((long)d["StartTime"]);
        this.FinishTime = Convert.ToDouble((long)d["FinishTime"]);
        this.Active = Convert.ToBoolean(d["Active"]);
        this.Progress = Convert.ToDouble((long)d["Progress"]);
        this.TotalUpgrades = int.Parse(d["TotalSeller"].ToString());
        this.SupervisorActive = Convert.ToBoolean(d["SupervisorActive"]);
    }
}
