/*
 * Counts down before a power action and lets the user cancel it. The constructor sets the length
 * and label, and the caller must call BeginCountdown with the action before anything ticks. Each
 * second the count drops, and at zero the window hides, runs the action and closes. Cancel, by
 * button or Enter, stops both timers, drops the action and runs the cancel callback. The completed
 * flag lets only the first of those two paths run. Loading the window starts three alert beeps.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PowerPilot;

public partial class CountdownWindow : Window
{
    private int alertBeepsPlayed;
    private readonly DispatcherTimer timer = new() { Interval = TimeSpan.FromSeconds(1) };
    private readonly DispatcherTimer alertBeepTimer = new() { Interval = TimeSpan.FromMilliseconds(350) };
    private readonly Action cancel;
    private int remaining;
    private Action? execute;
    private bool completed;

    public CountdownWindow(string action, Action onCancel, int countdownSeconds = 10)
    {
        InitializeComponent();
        // Out-of-range values are pulled into 1 to 120 seconds, so 0 becomes 1 and 300 becomes
        // 120.
        remaining = Math.Clamp(countdownSeconds, 1, 120);
        alertBeepTimer.Tick += AlertBeepTimer_Tick;
        cancel = onCancel;
        // Any text other than the three listed gets the sleep wording.
        ActionText.Text = action switch
        {
            "Shut down" => "Shutting down this PC",
            "Restart" => "Restarting this PC",
            "Hibernate" => "Hibernating this PC",
            _ => "Putting this PC to sleep"
        };

        timer.Tick += Tick;
    }

    public void BeginCountdown(Action onExecute)
    {
        execute = onExecute;
        // Tick decrements before it displays, so a start of 10 shows "10", then 9 on the first
        // tick, and the tenth tick reaches 0 and fires.
        TimerText.Text = remaining.ToString();
        timer.Start();
    }

     private void Window_Loaded(object sender, RoutedEventArgs e)
     {
         Activate();
         Focus();
         SystemSounds.Beep.Play();
         // Counts the beep just played, so the 350 ms timer adds two more and then stops.
         alertBeepsPlayed = 1;
         alertBeepTimer.Start();
     }

     private void AlertBeepTimer_Tick(object? sender, EventArgs e)
     {
         if (alertBeepsPlayed >= 3)
         {
             alertBeepTimer.Stop();
             return;
         }

         SystemSounds.Beep.Play();
         alertBeepsPlayed++;

         if (alertBeepsPlayed >= 3)
         {
             alertBeepTimer.Stop();
         }
     }

     private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
     {
         // Enter cancels the countdown. Marking the key handled keeps other handlers from acting
         // on it.
         if (e.Key == Key.Enter)
         {
             e.Handled = true;
             Cancel_Click(this, new RoutedEventArgs());
         }
     }

    private void Tick(object? sender, EventArgs e)
    {
        remaining--;
        TimerText.Text = remaining.ToString();

        if (remaining <= 0 && !completed)
        {
            completed = true;
            timer.Stop();
            alertBeepTimer.Stop();
            // Hides the window before the action runs so it is not shown while that happens, then
            // closes it afterwards.
            Hide();
            execute?.Invoke();
            Close();
        }
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        if (completed)
        {
            return;
        }

        completed = true;
        timer.Stop();
        alertBeepTimer.Stop();
        // Drops the action reference so nothing can invoke it after cancelling.
        execute = null;
        Hide();
        cancel();
        Close();
    }
}
