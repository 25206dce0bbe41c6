// Stand-in for Fabric Crashlytics (namespace Fabric.Crashlytics): user identifier, custom keys, logs, custom
// exceptions and the test crash. There is no crash-report server here: everything is recorded in memory
// (Crashlytics.UserIdentifier, Keys, Reports) and printed through Debug.Log. Crash() records and prints a
// crash report; it does not end the program.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        private static readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        private static readonly List<string> reports = new List<string>();
        private static readonly List<string> logs = new List<string>();

        public static string UserIdentifier { get; private set; }

        /// <summary>The custom keys set so far.</summary>
        public static IDictionary<string, string> Keys { get { return new Dictionary<string, string>(keys); } }

        /// <summary>The crash and exception reports made so far, oldest first.</summary>
        public static IList<string> Reports { get { return reports.AsReadOnly(); } }

        /// <summary>The log lines attached to the next report.</summary>
        public static IList<string> Logs { get { return logs.AsReadOnly(); } }

        public static void SetUserIdentifier(string identifier)
        {
            UserIdentifier = identifier;
            Debug.Log("[Crashlytics] user " + identifier);
        }

        public static void SetKeyValue(string key, string value)
        {
            if (key == null) return;
            keys[key] = value;
            Debug.Log("[Crashlytics] key " + key + " = " + value);
        }

        public static void Log(string message)
        {
            logs.Add(message);
        }

        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
            Report("non-fatal " + name + ": " + reason + (string.IsNullOrEmpty(stackTrace) ? "" : "\n" + stackTrace));
        }

        public static void ThrowNonFatal()
        {
            Report("non-fatal: test exception");
        }

        /// <summary>
        /// Fabric's own Crash() deliberately crashes the app to test reporting; this one only adds
        /// a report and the program keeps running.
        /// </summary>
        public static void Crash()
        {
            Report("crash: test crash requested by the app");
        }

        private static void Report(string what)
        {
            string report = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " user=" + (UserIdentifier ?? "")
                + (keys.Count > 0 ? " keys=" + string.Join(",", keys) : "") + " " + what
                + (logs.Count > 0 ? "\nlog:\n" + string.Join("\n", logs) : "");
            reports.Add(report);
            logs.Clear();
            Debug.Log("[Crashlytics] " + report);
        }
    }
}
