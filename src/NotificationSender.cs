/*
 * Schedules local reminder notifications when the app pauses and cancels all pending ones when it
 * resumes. Each reminder's delay in seconds comes from the current local time and a day offset,
 * with off-hour reminders moved to 13:00. Its text is either a lives reminder or one of three
 * random messages.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public class NotificationSender : MonoBehaviour
{
    private void OnApplicationPause(bool paused)
    {
        // Resuming cancels every scheduled notification, so the next pause starts a fresh set.
        if(!paused)
        {
            LocalNotificationManager.CancelAllNotifications();
        }
        else
        {
            StartCoroutine(SendNotifications());
        }
    }

    /// <summary>
    /// Schedules the reminders at days 1, 2, 5, 7, 10, 14, 17 and 21 before the first yield, so all
    /// of them while pausing: no frame runs until the app resumes.
    /// </summary>
    IEnumerator SendNotifications()
    {
        // day 1
        SendtNotification(1);
        // day 2
        SendtNotification(2);
        // day 5
        SendtNotification(5);
        // day 7
        SendtNotification(7);
        // day 10
        SendtNotification(10);
        // day 14
        SendtNotification(14);
        // day 17
        SendtNotification(17);
        // day 21
        SendtNotification(21);
        yield return null;
    }

    void SendtNotification(int targetDay)
    {
        var targetDate = DateTime.Now;

        // Hours 0 through 10:59 and from 21:00 count as off-hours: the target becomes today at 13
        // with the current minute and second, then targetDay + 1 days are added; at 22:15:30 with
        // targetDay 2 that is 13:15:30 three days later.
        if (DateTime.Now.Hour <= 10 || DateTime.Now.Hour >= 21)
        {
            targetDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 13, DateTime.Now.Minute, DateTime.Now.Second);
            targetDate = targetDate.AddDays(targetDay + 1);
        }
        else
        {
            targetDate = targetDate.AddDays(targetDay);
        }

        int seconds = (int)(targetDate - DateTime.Now).TotalSeconds;

        string text = string.Empty;

        // Only the day-1 reminder can mention lives, and only when the player is below MAX_LIVES
        // at pause time.
        if (targetDay == 1)
        {
            if (UserDataHolder.GetLives() < Constants.MAX_LIVES)
            {
                text = LangManager.GetText(LangElement.LocalNotificationLives);
            }
            else
            {
                text = GetText();
            }
        }
        else
        {
            text = GetText();
        }

        LocalNotificationManager.SendOnShotNotification(seconds, "Goodies", text);
    }

    private string GetText()
    {
        string res;

        // The integer overload of Range excludes its upper bound, so variant is 0, 1 or 2.
        int variant = UnityEngine.Random.Range(0, 3);

        switch (variant)
        {
            case 0:
                res = LangManager.GetText(LangElement.LocalNotificationDay);
                break;
            case 1:
                res = LangManager.GetText(LangElement.LocalNotificationFriendsAreCalling);
                break;
            case 2:
                res = LangManager.GetText(LangElement.LocalNotificationFriendsAheadOfYou);
                break;
            default:
                res = LangManager.GetText(LangElement.LocalNotificationDay);
                break;
        }

        return res;
    }
}
