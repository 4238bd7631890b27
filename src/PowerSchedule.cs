/*
 * Holds one scheduled power action and works out when it next fires. The stored settings are plain
 * strings, numbers and a day list. NextRun and the two labels are marked JsonIgnore and are
 * derived at runtime. UpdateNext recomputes NextRun from the current clock, then raises change
 * notifications for NextRun and NextRunLabel so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;

namespace PowerPilot;

public sealed class PowerSchedule : INotifyPropertyChanged
{
    public string Action { get; set; } = "Shut down";
    public string Repeat { get; set; } = "Once";
    public string Time { get; set; } = "22:00";
    public List<string> Days { get; set; } = [];
    public bool Enabled { get; set; } = true;
    public string Status { get; set; } = "Active";
    public DateTime FirstRun { get; set; }
    public int CountdownDurationMinutes { get; set; }

    [JsonIgnore] public DateTime? NextRun { get; set; }
    /// <summary>
    /// The countdown text splits minutes into hours and a remainder. For example, 90 gives
    /// "Countdown · 1h 30m" and 45 gives "Countdown · 45m".
    /// </summary>
    [JsonIgnore] public string RepeatLabel => Repeat == "Weekly" ? $"Weekly · {string.Join(", ", Days)}" : Repeat == "Countdown" ? $"Countdown · {(CountdownDurationMinutes / 60 > 0 ? $"{CountdownDurationMinutes / 60}h " : "")}{CountdownDurationMinutes % 60}m" : Repeat;
    [JsonIgnore] public string NextRunLabel => Enabled ? NextRun?.ToString("ddd, MMM d  HH:mm") ?? "—" : "—";

    public event PropertyChangedEventHandler? PropertyChanged;

    public void UpdateNext()
    {
        NextRun = CalculateNext(DateTime.Now);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NextRun)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NextRunLabel)));
    }

    public DateTime? CalculateNext(DateTime after)
    {
        // A disabled schedule or an unparseable Time string has no next run.
        if (!Enabled || !TimeSpan.TryParse(Time, out var time)) return null;
        // One-off and countdown schedules return the stored FirstRun as is, even if it is already
        // in the past.
        if (Repeat is "Once" or "Countdown") return FirstRun;
        if (Repeat == "Daily")
        {
            var today = DateTime.Today.Add(time);
            return today > after ? today : today.AddDays(1);
        }
        // Eight days starting today covers a weekday whose slot has already passed today, because
        // the same weekday next week is reached. Day names are matched against the current
        // culture's abbreviated names, ignoring case.
        for (var i = 0; i < 8; i++)
        {
            var day = DateTime.Today.AddDays(i);
            if (Days.Contains(day.ToString("ddd"), StringComparer.OrdinalIgnoreCase))
            {
                var value = day.Add(time);
                if (value > after) return value;
            }
        }
        // This is reached when no listed day matches any of the eight candidates.
        return null;
    }
}
