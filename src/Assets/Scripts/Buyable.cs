/*
 * Describes a purchasable item: its cost, currency, target kind and owning generator. Only the
 * Active flag and ID are saved and restored, through a key-value dictionary. Two import methods
 * read that dictionary with different tolerance for missing keys and value types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Buyable
{
    public enum CurrencyType
    {
        CASH,
        CLIENTS
    }

    public enum TargetType
    {
        CASH,
        CLIENTS,
        STANDS,
        PRICE,
        AUTO,
        BUYALL
    }

    public string Name;

    public string Description;

    public double Cost;

    public string Icon;

    public bool Active;

    public bool isBuyable;

    public Buyable.TargetType Target;

    public Buyable.CurrencyType Currency;

    public int GeneratorIndex;

    public int ID;

    public int Index;

    public Buyable()
    {
        this.Name = string.Empty;
    }

    /// <summary>
    /// Exports only Active and ID; every other field has to be rebuilt from elsewhere after a load.
    /// </summary>
    public Dictionary<string, object> ExportToDictionary()
    {
        return new Dictionary<string, object>
        {
            {
                "Active",
                this.Active
            },
            {
                "ID",
                this.ID
            }
        };
    }

    public void ImportFromDictionary(Dictionary<string, object> d)
    {
        if (d.ContainsKey("Active"))
        {
            this.Active = Convert.ToBoolean(d["Active"]);
        }
        if (d.ContainsKey("ID"))
        {
            // The unboxing cast needs a boxed long exactly, so a boxed int here throws
            // InvalidCastException.
            this.ID = Convert.ToInt32((long)d["ID"]);
        }
    }

    public void ImportFromDat(Dictionary<string, object> d)
    {
        this.Active = Convert.ToBoolean(d["Active"]);
        // Both keys are read without checks, so a missing key throws KeyNotFoundException; ID is
        // parsed from its text, so any boxed integer type works.
        this.ID = int.Parse(d["ID"].ToString());
    }
}
