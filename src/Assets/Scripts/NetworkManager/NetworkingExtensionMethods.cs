using UnityEngine;
using System.Collections.Generic;
using RalreTro.ClientModels;

/// <summary>
/// Extension methods.
/// If its need for many (all) classes better to place it to Allpurposes method.
/// If only for one or two classes better to place it here.
/// </summary>
public static class ExtensionMethods
{
    public static Dictionary<string, object> ExportToDictionary(this Friend f)
    {
        return new Dictionary<string, object>() {
        {"id", f.id},
        {"be_id", f.beuid},
        {"name", f.name},
        {"fb_id", f.fbid},
        {"social_id", f.gpuid}
        };
    }

    /// <summary>
    /// Keys must match those written by ExportToDictionary; any absent key leaves that field's
    /// current value unchanged.
    /// </summary>
    public static void ImportFromDat(this Friend f, Dictionary<string, object> d)
    {
        if (d.ContainsKey("id"))
        {
            // Parsing the string form accepts an id sent as a number or as text; a non-integer
            // value throws FormatException.
            f.id = int.Parse(d["id"].ToString());
        }
        if (d.ContainsKey("be_id"))
        {
            f.beuid = (string)d["be_id"];
        }
        if (d.ContainsKey("name"))
        {
            f.name = (string)d["name"];
        }
        if (d.ContainsKey("fb_id"))
        {
            f.fbid = (string)d["fb_id"];
        }
        if (d.ContainsKey("social_id"))
        {
            f.gpuid = (string)d["social_id"];
        }
    }
}
