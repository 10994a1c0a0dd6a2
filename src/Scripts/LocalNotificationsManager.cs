/*
 * Schedules and cancels local device notifications whose text comes from localized strings. Each
 * public method maps one game event to a localization key and a fixed notification id, and all of
 * them go through SheduleNotification. That method looks up "Notifications.<key>.Text", optionally
 * formats it, and schedules it under the id. OnApplicationPause is the main driver: on pause it
 * cancels ids 2 to 7 and reschedules whichever still apply given the saved cloud state, so each
 * pause replaces the previous set. PostAutoInstance fetches and initializes the notification
 * manager, and it must run before any scheduling.
 */
using System;
using THUtils;
using SmartLocalization;
using UTNotifications;
using Google2u;
using Trollpants.CloudOnce;

public class LocalNotificationsManager : SingletonAutoInstance<LocalNotificationsManager>
{
    /// <summary>
    /// Notification manager obtained in PostAutoInstance; it is null until then, so every
    /// scheduling or cancelling call depends on that step.
    /// </summary>
    private Manager _notifications;
    private DateTime _lastTime;

    protected override void PostAutoInstance()
    {
        _notifications = Manager.Instance;
        _notifications.Initialize(false, 0, false);
    }

    public void NormalChestOpen(DateTime time)
    {
        SheduleNotification(time, "NormalChestOpen", 1);
    }

    public void ApplicationQuitNoChestActive(DateTime time)
    {
        SheduleNotification(time, "NoChestActive", 2);
    }

    public void ApplicationQuitPowerupChestAvailable(DateTime time)
    {
        SheduleNotification(time, "PowerupChestNotOpened", 3);
    }

    public void ApplicationQuitFreeChestAvailable(DateTime time)
    {
        SheduleNotification(time, "FreeChestNotOpened", 4);
    }

    public void ApplicationQuitAnimalPowerupColdownFinished(DateTime time)
    {
        SheduleNotification(time, "AnimalStaminaCooldownFinished", 5);
    }

    private void ApplicationQuitLevelUpAvailable(DateTime time)
    {
        SheduleNotification(time, "LevelUpAvailable", 6);
    }

    /// <summary>
    /// Computes how many levels the player still needs to unlock the next area. It walks the config
    /// rows in list order and takes the first whose unlock level exceeds LevelReached: reaching
    /// level 7 with rows unlocking at 5 and 10 gives 3. If no row lies ahead, levelsNeeded stays 0
    /// and no reminder is scheduled.
    /// </summary>
    private void ApplicationQuit24hReminder(DateTime time)
    {
        int levelReached = CloudVariables.LevelReached;
        int levelsNeeded = 0;
        for (int i = 0; i < GSAreaBoxConfig.Instance.Rows.Count; i++)
        {
            GSAreaBoxConfigRow gsAreaBoxConfigRow = GSAreaBoxConfig.Instance.Rows[i];
            if (gsAreaBoxConfigRow._UnlockAfterLevel > levelReached)
            {
                levelsNeeded = gsAreaBoxConfigRow._UnlockAfterLevel - levelReached;
                break;
            }
        }
        if (levelsNeeded > 0)
        {
            SheduleNotification(time, "24hReminder", 7, levelsNeeded);
        }
    }

    public void FreeChest(DateTime time)
    {
        SheduleNotification(time, "FreeChestReady", 9);
    }

    public void FreeLives(DateTime time)
    {
        SheduleNotification(time, "FreeLivesReady", 10);
    }

    /// <summary>
    /// Only the pausing transition does work; resuming returns at once. Ids 1, 9 and 10 are not
    /// cancelled here, so those notifications survive a pause.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            return;
        }
        _notifications.CancelNotification(2);
        _notifications.CancelNotification(3);
        _notifications.CancelNotification(4);
        _notifications.CancelNotification(5);
        _notifications.CancelNotification(6);
        _notifications.CancelNotification(7);
        // Each check schedules relative to now: the free chest in 60 minutes, the powerup chest in
        // 120 minutes once at least 20 powerups were used, no active chest in 15, level up in 180,
        // and the reminder in 24 hours.
        if (DateTime.Now >= CloudVariables.FreeBoxAvailable)
        {
            ApplicationQuitFreeChestAvailable(DateTime.Now.AddMinutes(60.0));
        }
        if (DateTime.Now >= CloudVariables.PowerupBoxAvailable && CloudVariables.PowerupsUsed >= 20)
        {
            ApplicationQuitPowerupChestAvailable(DateTime.Now.AddMinutes(120.0));
        }
        DateTime? animalsCooldownFirstFinished = PlayerInventory.GetAnimalsCooldownFirstFinished();
        // The animal cooldown notification fires at the cooldown end itself, and only if that time
        // still lies in the future.
        if (animalsCooldownFirstFinished.HasValue && animalsCooldownFirstFinished.Value > DateTime.Now)
        {
            ApplicationQuitAnimalPowerupColdownFinished(animalsCooldownFirstFinished.Value);
        }
        if (!_WildCity.Rewards.RewardBoxesInventory.Instance.IsUnlockInProgress && !_WildCity.Rewards.RewardBoxesInventory.Instance.IsEmpty)
        {
            ApplicationQuitNoChestActive(DateTime.Now.AddMinutes(15.0));
        }
        if (PlayerInventory.CanUpgradeAnimal || PlayerInventory.CanUpgradePowerup)
        {
            ApplicationQuitLevelUpAvailable(DateTime.Now.AddMinutes(180.0));
        }
        ApplicationQuit24hReminder(DateTime.Now.AddHours(24.0));
    }

    /// <summary>
    /// Reusing an id lets a later cancel with the same id remove this notification. formatParam
    /// fills placeholders in the localized text, as the level count does for the 24h reminder.
    /// </summary>
    private void SheduleNotification(DateTime time, string key, int id, object formatParam = null)
    {
        string text = SmartLocalization.LanguageManager.Instance.GetTextValue("Notifications." + key + ".Text");
        if (formatParam != null)
        {
            text = string.Format(text, formatParam);
        }
        _notifications.ScheduleNotification(time, "Wild City Rush", text, id, null, "def");
    }
}
