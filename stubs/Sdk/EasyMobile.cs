// Stand-in for the EasyMobile plugin (namespace EasyMobile): local Notifications (init, schedule, cancel),
// GameServices achievements (unlock, show the achievements UI) and the SavedGame type that the
// game's AbstractCloudStorage holds. There is no phone OS here: scheduled notifications are kept in memory with
// their ids (numeric strings "1", "2"...) and count as delivered once their time has passed; the game-services
// player is signed in from the start, unlocked achievement ids are recorded (GameServices.UnlockedAchievements)
// and the achievements UI prints them. Callbacks run on the Unity main loop in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyMobile
{
    /// <summary>What a notification shows.</summary>
    public class NotificationContent
    {
        public string title;
        public string body;
    }

    /// <summary>A scheduled local notification.</summary>
    public class NotificationRequest
    {
        public string id;
        public NotificationContent content;
        public DateTime nextTriggerDate;

        public override string ToString()
        {
            return id + " at " + nextTriggerDate.ToString("yyyy-MM-dd HH:mm:ss") + ": "
                + (content == null ? "" : (content.title + " " + content.body).Trim());
        }
    }

    public static class Notifications
    {
        private static readonly List<NotificationRequest> pending = new List<NotificationRequest>();
        private static bool initialised;
        private static int lastId;

        public static void Init()
        {
            if (!initialised) Debug.Log("[Notifications] init");
            initialised = true;
        }

        public static bool IsInitialized()
        {
            return initialised;
        }

        /// <summary>Schedules a notification for the given local time; answers its id.</summary>
        public static string ScheduleLocalNotification(DateTime triggerDate, NotificationContent content)
        {
            Deliver();
            lastId++;
            var request = new NotificationRequest
            {
                id = lastId.ToString(),
                content = content ?? new NotificationContent(),
                nextTriggerDate = triggerDate,
            };
            pending.Add(request);
            Debug.Log("[Notifications] scheduled " + request);
            return request.id;
        }

        public static void CancelAllPendingLocalNotifications()
        {
            Deliver();
            if (pending.Count > 0) Debug.Log("[Notifications] cancelled all (" + pending.Count + ")");
            pending.Clear();
        }

        public static void ClearAllDeliveredNotifications()
        {
            Deliver();
        }

        // Delivers the notifications whose time has passed: they leave the pending list.
        private static void Deliver()
        {
            DateTime now = DateTime.Now;
            foreach (NotificationRequest r in pending.Where(r => r.nextTriggerDate <= now).ToList())
            {
                Debug.Log("[Notifications] delivered " + r);
                pending.Remove(r);
            }
        }
    }

    public static class GameServices
    {
        private static readonly List<string> unlocked = new List<string>();
        // The platform player is signed in from the start, as EasyMobile's auto-init does on a phone with an account.
        private static bool initialised = true;

        public static bool IsInitialized()
        {
            return initialised;
        }

        /// <summary>The achievement ids unlocked since the program started, in unlock order.</summary>
        public static IList<string> UnlockedAchievements { get { return unlocked.AsReadOnly(); } }

        public static void UnlockAchievement(string achievementName, Action<bool> callback = null)
        {
            bool success = initialised && !string.IsNullOrEmpty(achievementName);
            if (success)
            {
                if (!unlocked.Contains(achievementName))
                {
                    unlocked.Add(achievementName);
                    Debug.Log("[GameServices] achievement unlocked: " + achievementName);
                }
            }
            else
            {
                Debug.Log("[GameServices] can't unlock achievement '" + achievementName + "': " + (initialised ? "no id" : "the user is not signed in"));
            }
            if (callback != null) Engine.Post(() => callback(success));
        }

        public static void ShowAchievementsUI()
        {
            if (!initialised)
            {
                Debug.Log("[GameServices] can't show achievements: the user is not signed in");
                return;
            }
            Debug.Log("[GameServices] achievements (" + unlocked.Count + " unlocked)" + (unlocked.Count > 0 ? ": " + string.Join(", ", unlocked) : ""));
        }
    }

    /// <summary>A game saved in the platform's cloud storage.</summary>
    public class SavedGame
    {
    }
}
