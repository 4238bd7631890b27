/*
 * Tests JsonStore against a fresh temporary folder for each test: a schedule saved and loaded back
 * keeps every stored field but not NextRun, and a missing file loads as an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PowerPilot.Tests;

public sealed class JsonStoreTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own GUID-named folder,
    /// which Dispose deletes afterwards.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "PowerPilotTests-" + Guid.NewGuid());

    public void Dispose()
    {
        // The missing-file test never creates the folder, hence the existence check.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    [Fact]
    public void SchedulesSavedAndLoadedBackKeepTheirStoredFieldsButNotNextRun()
    {
        var store = new JsonStore(folder);
        // NextRun is set here only to show that it does not survive the round trip.
        var saved = new PowerSchedule { Action = "Hibernate", Repeat = "Weekly", Time = "07:45", Days = ["Mon", "Thu"], Enabled = false, Status = "Cancelled", FirstRun = new DateTime(2026, 3, 4, 5, 6, 0), CountdownDurationMinutes = 15, NextRun = DateTime.Now };
        store.Save("schedules.json", new List<PowerSchedule> { saved });

        Assert.DoesNotContain("NextRun", File.ReadAllText(Path.Combine(folder, "schedules.json")));
        var loaded = Assert.Single(store.Load<List<PowerSchedule>>("schedules.json"));
        Assert.Equal(
            (saved.Action, saved.Repeat, saved.Time, string.Join(",", saved.Days), saved.Enabled, saved.Status, saved.FirstRun, saved.CountdownDurationMinutes),
            (loaded.Action, loaded.Repeat, loaded.Time, string.Join(",", loaded.Days), loaded.Enabled, loaded.Status, loaded.FirstRun, loaded.CountdownDurationMinutes));
        Assert.Null(loaded.NextRun);
    }

    [Fact]
    public void MissingFileGivesTheDefault()
    {
        // The folder does not exist, so Load takes the new T() branch and returns an empty list.
        Assert.Empty(new JsonStore(folder).Load<List<PowerSchedule>>("schedules.json"));
    }
}
