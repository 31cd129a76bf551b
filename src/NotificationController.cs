/*
 * Schedules local reminders for full energy and for the daily goal when the app pauses or quits,
 * and cancels both when it starts or resumes. Scheduling happens only while notifications are
 * enabled in ApplicationController. Reminder ids are the enum values, so a cancel matches what was
 * scheduled.
 */
using UnityEngine;

using System.Collections.Generic;

using BraviNor;

public class NotificationController : Singleton<NotificationController>
{
    public enum NotificationID
    {
        Default = 0, 
        Lives = 1000,
        DailyGoal = 2000
    };

    void Start()
    {
        PlatformUtils.Notifications.RegisterForNotifications();
        OnAppStartAndBecomeActive();
    }

    protected void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            OnAppStartAndBecomeActive();
        }
        else
        {
            if (ApplicationController.inst.IsNotificationsEnabled)
            {
                ScheduleFullEnergy();
                ScheduleDailyGoal();
            }
        }
    }

    void OnAppStartAndBecomeActive()
    {
        // GetHashCode on an int-backed enum gives its value, here 1000 and 2000.
        PlatformUtils.Notifications.CancelAllNotifications(new List<int>(){ 
            NotificationID.Lives.GetHashCode(), 
            NotificationID.DailyGoal.GetHashCode()
        } );
    }

    protected void OnApplicationQuit()
    {
        if (ApplicationController.inst.IsNotificationsEnabled)
        {
            ScheduleFullEnergy();
            ScheduleDailyGoal();
        }
    }

    void ScheduleFullEnergy()
    {
        if (EnergyController.inst.EnergyCount > 0)
        {
            return;
        }
        // Time to refill = the rest of the current unit plus the remaining full units. Example:
        // OneEnergyTime 600, NominalEnergy 5, NextEnergyTimer 200 gives 3000 − 400 = 2600 seconds.
        int fullEnergyTime = ServerConfig.inst.Config.Common.OneEnergyTime * ServerConfig.inst.Config.Common.NominalEnergy
                - (ServerConfig.inst.Config.Common.OneEnergyTime - EnergyController.inst.NextEnergyTimer);
        ScheduleNotification(NotificationID.Lives.GetHashCode(), fullEnergyTime, GetNotifMessage(NotificationID.Lives));
    }

    void ScheduleDailyGoal()
    {
        // Skipped when no level was passed or the goal is already met.
        if (DailyGoal.inst.PassedLevels == 0 || DailyGoal.inst.PassedLevels >= ServerConfig.inst.Config.DailyGoal.LevelsToPass)
        {
            return;
        }
        int dailyGoalTime = DailyGoal.inst.GetDailyGoalTime() - 3600; // 1 hour less so daily goal is still possible
        // Example: a daily goal time of 5000 gives 1400, which is scheduled; 4000 gives 400, which
        // is below 600 and dropped.
        if (dailyGoalTime >= 10 * 60) // min 10 minutes
        {
            ScheduleNotification(NotificationID.DailyGoal.GetHashCode(), dailyGoalTime, GetNotifMessage(NotificationID.DailyGoal));
        }
    }

    void ScheduleNotification(int type, long timeInSec, string message)
    {
        if (!ApplicationController.inst.IsNotificationsEnabled)
        {
            return;
        }

        string imagePath = null;
        PlatformUtils.Notifications.ScheduleNotification(type, timeInSec, message, imagePath);
    }
        
    string GetNotifMessage(NotificationID notifId)
    {
        string message = string.Empty;

        switch ( notifId )
        {
            case NotificationID.Lives:
                // The localized text has a placeholder that receives the symbol; the Default id
                // yields an empty message.
                message = string.Format(Localization.GetText("notification_FullLives"), "⚡");
                break;
            case NotificationID.DailyGoal:
                message = string.Format(Localization.GetText("notification_Crown"), "👑");
                break;
        }

        return message;
    }
}
