using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cooldown timers for the minigames and power-ups, and the real time the game was last seen
/// running (stored in PlayerPrefs under "JB_LastSeenTime" as DateTime ticks).
/// </summary>
public static class Timer
{
    private const string LastSeenTimeKey = "JB_LastSeenTime";

    /// <summary>
    /// Cooldown length of each timer, in seconds.
    /// </summary>
    private static readonly Dictionary<TimerType, float> timerLengths = new Dictionary<TimerType, float>
    {
        { TimerType.WeightsTimer, 60f },
        { TimerType.WorkshopTimer, 60f },
        { TimerType.KitchenTimer, 60f },
        { TimerType.DynamiteTimer, 10f },
        { TimerType.DrillTimer, 20f },
        { TimerType.JackHammerTimer, 15f },
    };

    private static readonly Dictionary<TimerType, float> timeLeft = new Dictionary<TimerType, float>();

    /// <summary>
    /// True once this run has stored its time: from then on the game is running, in SceneMain or
    /// in another scene.
    /// </summary>
    private static bool isRunning;

    /// <summary>
    /// Starts that timer's cooldown from full.
    /// </summary>
    public static void InitTimer(TimerType timerType)
    {
        timeLeft[timerType] = timerLengths[timerType];
    }

    /// <summary>
    /// True when the timer has run out or was never started.
    /// </summary>
    public static bool IsTimerDone(TimerType timerType)
    {
        float left;
        return !timeLeft.TryGetValue(timerType, out left) || left <= 0f;
    }

    /// <summary>
    /// The share of the cooldown still to run, from 1 just after InitTimer to 0 when done.
    /// </summary>
    public static float GetTimerShareLeft(TimerType timerType)
    {
        if (IsTimerDone(timerType)) return 0f;

        return timeLeft[timerType] / timerLengths[timerType];
    }

    /// <summary>
    /// Counts every running timer down by this frame's time and stores now as the time the game
    /// was last seen running.
    /// </summary>
    public static void UpdateTimers()
    {
        foreach (TimerType timerType in new List<TimerType>(timeLeft.Keys))
        {
            if (timeLeft[timerType] > 0f)
            {
                timeLeft[timerType] = Mathf.Max(0f, timeLeft[timerType] - Time.deltaTime);
            }
        }

        StoreNow();
    }

    /// <summary>
    /// Real seconds the game was not running: at the first call of a run, the time since it was
    /// last seen running (0 when no time is stored, never negative); later in the same run, 0.
    /// When storeNow is true, now is stored in its place.
    /// </summary>
    public static float GetTimePassedInSeconds(bool storeNow)
    {
        float seconds = 0f;
        long ticks;

        if (!isRunning && long.TryParse(PlayerPrefs.GetString(LastSeenTimeKey, ""), out ticks) && ticks >= 0 && ticks <= DateTime.MaxValue.Ticks)
        {
            seconds = Mathf.Max(0f, (float)(DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds);
        }

        if (storeNow)
        {
            StoreNow();
        }

        return seconds;
    }

    private static void StoreNow()
    {
        isRunning = true;
        PlayerPrefs.SetString(LastSeenTimeKey, DateTime.UtcNow.Ticks.ToString());
    }
}
