// Stand-in for the EasyMobile plugin (namespace EasyMobile): local Notifications (init, schedule, cancel,
// pending list), GameServices achievements (unlock, show the achievements UI) and the SavedGame type that the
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
    public enum NotificationRepeat { None, EveryMinute, EveryHour, EveryDay, EveryWeek }

    /// <summary>What a notification shows.</summary>
    public class NotificationContent
    {
        public string title;
        public string subtitle;
        public string body;
        public int badge;
        public Dictionary<string, object> userInfo;
        public string categoryId;
        public string smallIcon;
        public string largeIcon;
    }

    /// <summary>A scheduled local notification.</summary>
    public class NotificationRequest
    {
        public string id;
        public NotificationContent content;
        public DateTime nextTriggerDate;
        public NotificationRepeat repeat;

        public override string ToString()
        {
            return id + " at " + nextTriggerDate.ToString("yyyy-MM-dd HH:mm:ss") + ": "
                + (content == null ? "" : (content.title + " " + content.body).Trim());
        }
    }

    public static class Notifications
    {
        private static readonly List<NotificationRequest> pending = new List<NotificationRequest>();
        private static readonly List<NotificationRequest> delivered = new List<NotificationRequest>();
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
            return Schedule(triggerDate, content, NotificationRepeat.None);
        }

        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content)
        {
            return Schedule(DateTime.Now + delay, content, NotificationRepeat.None);
        }

        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat)
        {
            return Schedule(DateTime.Now + delay, content, repeat);
        }

        private static string Schedule(DateTime triggerDate, NotificationContent content, NotificationRepeat repeat)
        {
            Deliver();
            lastId++;
            var request = new NotificationRequest
            {
                id = lastId.ToString(),
                content = content ?? new NotificationContent(),
                nextTriggerDate = triggerDate,
                repeat = repeat,
            };
            pending.Add(request);
            Debug.Log("[Notifications] scheduled " + request);
            return request.id;
        }

        public static void CancelPendingLocalNotification(string id)
        {
            Deliver();
            int removed = pending.RemoveAll(r => r.id == id);
            if (removed > 0) Debug.Log("[Notifications] cancelled " + id);
        }

        public static void CancelAllPendingLocalNotifications()
        {
            Deliver();
            if (pending.Count > 0) Debug.Log("[Notifications] cancelled all (" + pending.Count + ")");
            pending.Clear();
        }

        public static void GetPendingLocalNotifications(Action<NotificationRequest[]> callback)
        {
            Deliver();
            NotificationRequest[] requests = pending.ToArray();
            if (callback != null) Engine.Post(() => callback(requests));
        }

        /// <summary>The notifications waiting for their time, soonest first (read at once).</summary>
        public static IList<NotificationRequest> PendingLocalNotifications
        {
            get
            {
                Deliver();
                return pending.OrderBy(r => r.nextTriggerDate).ToList().AsReadOnly();
            }
        }

        /// <summary>The notifications whose time has come, oldest first.</summary>
        public static IList<NotificationRequest> DeliveredLocalNotifications
        {
            get
            {
                Deliver();
                return delivered.AsReadOnly();
            }
        }

        public static void ClearAllDeliveredNotifications()
        {
            Deliver();
            delivered.Clear();
        }

        // Moves the notifications whose time has passed to the delivered list (repeating ones are rescheduled).
        private static void Deliver()
        {
            DateTime now = DateTime.Now;
            foreach (NotificationRequest r in pending.Where(r => r.nextTriggerDate <= now).ToList())
            {
                Debug.Log("[Notifications] delivered " + r);
                delivered.Add(new NotificationRequest { id = r.id, content = r.content, nextTriggerDate = r.nextTriggerDate, repeat = r.repeat });
                TimeSpan step = Step(r.repeat);
                if (step == TimeSpan.Zero)
                {
                    pending.Remove(r);
                }
                else
                {
                    while (r.nextTriggerDate <= now) r.nextTriggerDate += step;
                }
            }
        }

        private static TimeSpan Step(NotificationRepeat repeat)
        {
            switch (repeat)
            {
                case NotificationRepeat.EveryMinute: return TimeSpan.FromMinutes(1);
                case NotificationRepeat.EveryHour: return TimeSpan.FromHours(1);
                case NotificationRepeat.EveryDay: return TimeSpan.FromDays(1);
                case NotificationRepeat.EveryWeek: return TimeSpan.FromDays(7);
                default: return TimeSpan.Zero;
            }
        }
    }

    public static class GameServices
    {
        private static readonly List<string> unlocked = new List<string>();
        // The platform player is signed in from the start, as EasyMobile's auto-init does on a phone with an account.
        private static bool initialised = true;

        public static void Init()
        {
            initialised = true;
        }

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
        public SavedGame(string name)
        {
            Name = name;
            ModificationDate = DateTime.Now;
        }

        public string Name { get; private set; }
        public bool IsOpen { get; internal set; }
        public string Description { get; set; }
        public DateTime ModificationDate { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
    }
}
