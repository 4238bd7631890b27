/*
 * Runs a tray-resident window that lets the user add, enable, delete and trigger power schedules,
 * and stores them and the countdown setting through JsonStore. The constructor loads both files,
 * computes each schedule's next run, builds the weekday toggles and the tray icon, then starts a
 * one-second timer. On each tick, every enabled schedule that is due and not already counting gets
 * a CountdownWindow. Its cancel or completion callback goes through Finish, which updates the
 * schedule, saves the list and refreshes the view before any power action runs. Closing only hides
 * the window, and the tray's Exit ends the app.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace PowerPilot;

public partial class MainWindow : Window
{
    private const string SchedulesFile = "schedules.json";
    private const string SettingsFile = "settings.json";
    private readonly JsonStore store = new(JsonStore.UserFolder);
    private readonly ObservableCollection<PowerSchedule> schedules;
    private readonly PowerPilotSettings settings;
    private readonly DispatcherTimer checkTimer = new() { Interval = TimeSpan.FromSeconds(1) };
    /// <summary>
    /// Schedules whose countdown is open, so a due schedule does not start twice.
    /// </summary>
    private readonly HashSet<PowerSchedule> counting = [];
    private readonly Forms.NotifyIcon tray;
    private bool exiting;

    public MainWindow()
    {
        InitializeComponent();
        // A missing settings file loads as a new PowerPilotSettings, so the countdown length
        // starts at that type's default.
        settings = store.Load<PowerPilotSettings>(SettingsFile);
        schedules = new ObservableCollection<PowerSchedule>(store.Load<List<PowerSchedule>>(SchedulesFile));
        // NextRun is not saved to the file, so it must be recomputed for every loaded schedule
        // before the timer compares it with the clock.
        foreach (var schedule in schedules) schedule.UpdateNext();
        ScheduleList.ItemsSource = schedules;

        // Monday first, as in DatePickerWindow; the values are what CalculateNext matches,
        // DateTime.ToString("ddd") in the current culture.
        for (var i = 1; i <= 7; i++)
        {
            // i % 7 maps 1 to 6 onto Monday to Saturday, and 7 onto 0, which is Sunday, so the
            // toggles run Monday through Sunday.
            var name = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)(i % 7));
            DayChoices.Children.Add(new ToggleButton { Content = name, Height = 28, Margin = new Thickness(2) });
        }

        var menu = new Forms.ContextMenuStrip { Renderer = new Forms.ToolStripProfessionalRenderer(new DarkMenuColors()), ForeColor = System.Drawing.Color.FromArgb(234, 243, 252) };
        menu.Items.Add("Open", null, (_, _) => ShowFromTray());
        menu.Items.Add("Exit", null, (_, _) => Exit());
        // Visible is set at creation, so the icon appears at once, and Exit must dispose it to
        // remove it.
        tray = new Forms.NotifyIcon { Icon = System.Drawing.SystemIcons.Application, Text = "PowerPilot", ContextMenuStrip = menu, Visible = true };
        tray.DoubleClick += (_, _) => ShowFromTray();

        checkTimer.Tick += CheckSchedules;
        checkTimer.Start();
    }

    private void CheckSchedules(object? sender, EventArgs e)
    {
        // Due means NextRun is at or before now. A due schedule stays due until Finish moves or
        // disables it, so the counting check is what stops the one-second timer from opening a
        // second countdown for it on every tick.
        foreach (var schedule in schedules.Where(s => s.Enabled && s.NextRun <= DateTime.Now && !counting.Contains(s)).ToList())
        {
            counting.Add(schedule);
            // A cancelled countdown still goes through Finish, so a Once or Countdown schedule is
            // disabled with status Cancelled, and a Daily or Weekly one skips to its next slot.
            var countdown = new CountdownWindow(schedule.Action, () => Finish(schedule, "Cancelled"), settings.CountdownSeconds);
            countdown.Show();
            countdown.BeginCountdown(() =>
            {
                // Saved first, since the action may end this process.
                Finish(schedule, "Completed");
                RunAction(schedule.Action);
            });
        }
    }

    /// <summary>
    /// Once and Countdown are spent after one run, since their CalculateNext gives FirstRun back
    /// even when past; Daily and Weekly move on to their next slot.
    /// </summary>
    private void Finish(PowerSchedule schedule, string status)
    {
        counting.Remove(schedule);
        // Only these two types get a Status. Daily and Weekly keep theirs and stay enabled.
        if (schedule.Repeat is "Once" or "Countdown")
        {
            schedule.Enabled = false;
            schedule.Status = status;
        }
        // After the schedule is disabled above, UpdateNext clears NextRun, and the tests show that
        // the label then reads a dash.
        schedule.UpdateNext();
        SaveSchedules();
        // Redraws the rows so the changed Status and next run show up.
        ScheduleList.Items.Refresh();
    }

    /// <summary>
    /// Anything but the three shutdown actions sleeps, as CountdownWindow shows it.
    /// </summary>
    private static void RunAction(string action)
    {
        // These are shutdown.exe flags: /s shuts down, /r restarts, /t 0 sets a zero-second delay,
        // and /h hibernates.
        var arguments = action switch
        {
            "Shut down" => "/s /t 0",
            "Restart" => "/r /t 0",
            "Hibernate" => "/h",
            _ => null
        };
        // Suspend with both flags false asks for sleep without forcing it and leaves wake events
        // enabled.
        if (arguments is null) Forms.Application.SetSuspendState(Forms.PowerState.Suspend, false, false);
        else Process.Start(new ProcessStartInfo("shutdown", arguments) { CreateNoWindow = true, UseShellExecute = false });
    }

    private void ShowFromTray()
    {
        Show();
        WindowState = WindowState.Normal;
        Activate();
    }

    private void Exit()
    {
        // The flag must be set before Shutdown closes the window, or Window_Closing would cancel
        // the close and only hide it.
        exiting = true;
        tray.Dispose();
        Application.Current.Shutdown();
    }

    /// <summary>
    /// Closing only hides the window to the tray, so schedules keep running; Exit is the way out.
    /// </summary>
    private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        if (exiting) return;
        e.Cancel = true;
        Hide();
    }

    /// <summary>
    /// The whole collection is rewritten on every change, so the file always mirrors the list.
    /// </summary>
    private void SaveSchedules() => store.Save(SchedulesFile, schedules);

    private void Repeat_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged fires during InitializeComponent, before the panels below are assigned.
        if (DayChoices is null || MinutesPanel is null) return;
        DayChoices.Visibility = RepeatBox.SelectedItem as string == "Weekly" ? Visibility.Visible : Visibility.Collapsed;
        MinutesPanel.Visibility = RepeatBox.SelectedItem as string == "Countdown" ? Visibility.Visible : Visibility.Collapsed;
    }

    private void Add_Click(object sender, RoutedEventArgs e)
    {
        var schedule = new PowerSchedule { Action = (string)ActionBox.SelectedItem, Repeat = (string)RepeatBox.SelectedItem };
        if (schedule.Repeat == "Countdown")
        {
            // Rejects text such as "abc" as well as 0 and negative numbers, and leaves the form as
            // it is.
            if (!int.TryParse(MinutesBox.Text, out var minutes) || minutes <= 0) { AppPromptWindow.ShowInfo(this, "Check the minutes", "Enter a whole number of minutes above 0."); return; }
            schedule.CountdownDurationMinutes = minutes;
            // For example, 90 minutes puts FirstRun an hour and a half from now, and Countdown's
            // CalculateNext returns that time unchanged.
            schedule.FirstRun = DateTime.Now.AddMinutes(minutes);
        }
        else
        {
            if (schedule.Repeat == "Weekly")
            {
                // Stores the toggle captions, which are the current culture's abbreviated day
                // names, the same form that CalculateNext matches.
                schedule.Days = DayChoices.Children.OfType<ToggleButton>().Where(b => b.IsChecked == true).Select(b => (string)b.Content).ToList();
                if (schedule.Days.Count == 0) { AppPromptWindow.ShowInfo(this, "Choose a day", "Pick at least one day for a weekly schedule."); return; }
            }
            // The picker starts at the current time in the 24-hour "HH:mm" form, formatted with
            // the invariant culture.
            var timePicker = new TimePickerWindow(DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture)) { Owner = this };
            // Cancelling either picker drops the new schedule before anything is added or saved.
            if (timePicker.ShowDialog() != true) return;
            schedule.Time = timePicker.SelectedTime;
            if (schedule.Repeat == "Once")
            {
                var datePicker = new DatePickerWindow(DateTime.Today) { Owner = this };
                if (datePicker.ShowDialog() != true) return;
                // SelectedDate plus the parsed time gives the run moment. For example, "07:45"
                // becomes 7 hours 45 minutes added to that day.
                schedule.FirstRun = datePicker.SelectedDate.Add(TimeSpan.Parse(schedule.Time));
            }
        }
        // Computed before adding so the new row shows its next run straight away.
        schedule.UpdateNext();
        schedules.Add(schedule);
        SaveSchedules();
    }

    private void Enabled_Click(object sender, RoutedEventArgs e)
    {
        // The binding has already written IsChecked to Enabled when Click fires.
        if (sender is not CheckBox { DataContext: PowerSchedule schedule }) return;
        // Turning a schedule back on clears an earlier Cancelled or Completed status. Turning it
        // off keeps the status and lets UpdateNext clear NextRun.
        if (schedule.Enabled) schedule.Status = "Active";
        schedule.UpdateNext();
        SaveSchedules();
        ScheduleList.Items.Refresh();
    }

    private void Delete_Click(object sender, RoutedEventArgs e)
    {
        if (ScheduleList.SelectedItem is not PowerSchedule schedule) return;
        // RepeatLabel gives text such as "Weekly · Mon, Fri" for the prompt.
        if (!AppPromptWindow.Confirm(this, "Delete schedule", $"Delete the schedule to {schedule.Action.ToLowerInvariant()} ({schedule.RepeatLabel})?")) return;
        schedules.Remove(schedule);
        SaveSchedules();
    }

    private void Settings_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SettingsWindow(settings.CountdownSeconds) { Owner = this };
        // The setting is saved only when the dialog returns true.
        if (dialog.ShowDialog() != true) return;
        settings.CountdownSeconds = dialog.SelectedSeconds;
        store.Save(SettingsFile, settings);
    }

    private void About_Click(object sender, RoutedEventArgs e) => new AboutWindow { Owner = this }.ShowDialog();
    private void Close_Click(object sender, RoutedEventArgs e) => Close();
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws unless the left button is down, hence the check.
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }
}
