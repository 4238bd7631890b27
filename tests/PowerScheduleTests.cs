/*
 * Checks PowerSchedule's next-run rules against a fixed reference time of today at noon: Once and
 * Countdown return FirstRun, Daily and Weekly roll forward to the next future slot, and disabled,
 * unparsable or dayless schedules give no run. It also checks the repeat and next-run labels.
 */
using System;
using Xunit;

namespace PowerPilot.Tests;

public class PowerScheduleTests
{
    private static readonly DateTime Noon = DateTime.Today.AddHours(12);

    [Theory]
    [InlineData("Once")]
    [InlineData("Countdown")]
    public void OnceAndCountdownGiveFirstRunBackEvenWhenPast(string repeat)
    {
        // Three days in the past is still returned, which is why Finish has to disable these
        // schedules after a run.
        var firstRun = Noon.AddDays(-3);
        var schedule = new PowerSchedule { Repeat = repeat, FirstRun = firstRun };
        Assert.Equal(firstRun, schedule.CalculateNext(Noon));
    }

    [Fact]
    public void DailyTakesTodaysSlotWhenLaterElseTomorrows()
    {
        // 13:00 is after noon, so today's slot is used. 11:00 has already passed, so the result is
        // tomorrow at 11:00.
        Assert.Equal(DateTime.Today.AddHours(13), new PowerSchedule { Repeat = "Daily", Time = "13:00" }.CalculateNext(Noon));
        Assert.Equal(DateTime.Today.AddDays(1).AddHours(11), new PowerSchedule { Repeat = "Daily", Time = "11:00" }.CalculateNext(Noon));
    }

    [Fact]
    public void WeeklyMatchesAbbreviatedDayNamesIgnoringCase()
    {
        var inTwoDays = DateTime.Today.AddDays(2);
        // The day name is upper-cased to show that matching ignores case.
        var schedule = new PowerSchedule { Repeat = "Weekly", Time = "09:30", Days = [inTwoDays.ToString("ddd").ToUpperInvariant()] };
        Assert.Equal(inTwoDays.AddHours(9).AddMinutes(30), schedule.CalculateNext(Noon));
    }

    [Fact]
    public void WeeklyDayWhoseSlotHasPassedTodayGivesNextWeek()
    {
        var schedule = new PowerSchedule { Repeat = "Weekly", Time = "11:00", Days = [DateTime.Today.ToString("ddd")] };
        // Today's 11:00 is before noon, so the same weekday next week is expected rather than
        // today.
        Assert.Equal(DateTime.Today.AddDays(7).AddHours(11), schedule.CalculateNext(Noon));
    }

    [Fact]
    public void NoNextRunWhenDisabledUnparsableOrWeeklyWithoutDays()
    {
        Assert.Null(new PowerSchedule { Repeat = "Daily", Enabled = false }.CalculateNext(Noon));
        // "later" cannot be parsed as a time, so no slot can be built.
        Assert.Null(new PowerSchedule { Repeat = "Daily", Time = "later" }.CalculateNext(Noon));
        Assert.Null(new PowerSchedule { Repeat = "Weekly" }.CalculateNext(Noon));
    }

    [Fact]
    public void Labels()
    {
        Assert.Equal("Weekly · Mon, Fri", new PowerSchedule { Repeat = "Weekly", Days = ["Mon", "Fri"] }.RepeatLabel);
        // 90 minutes is split into hours and minutes, while 45 minutes shows as minutes only.
        Assert.Equal("Countdown · 1h 30m", new PowerSchedule { Repeat = "Countdown", CountdownDurationMinutes = 90 }.RepeatLabel);
        Assert.Equal("Countdown · 45m", new PowerSchedule { Repeat = "Countdown", CountdownDurationMinutes = 45 }.RepeatLabel);

        var disabled = new PowerSchedule { Repeat = "Daily", Enabled = false };
        disabled.UpdateNext();
        Assert.Equal("—", disabled.NextRunLabel);
    }
}
