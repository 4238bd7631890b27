/*
 * A dialog for picking a 24-hour time using separate hour and minute text boxes. Typing, the arrow
 * buttons and the quick-minute buttons all edit the boxes. Each text change refreshes a live
 * preview. UseTime checks both ranges, stores a zero-padded "HH:mm" string in SelectedTime and
 * closes with DialogResult true. If the dialog is cancelled, SelectedTime keeps its "22:00"
 * default.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPilot;

public partial class TimePickerWindow : System.Windows.Window
{
    public string SelectedTime { get; private set; } = "22:00";

    public TimePickerWindow(string initialTime)
    {
        InitializeComponent();
        // Both "7:05" and "07:05" are accepted. For example, "7:05" fills the boxes with "07" and
        // "05". If parsing fails, the boxes keep whatever text they had.
        if (System.TimeSpan.TryParseExact(initialTime, ["h\\:mm", "hh\\:mm"], System.Globalization.CultureInfo.InvariantCulture, out var time))
        {
            HourBox.Text = ((int)time.TotalHours).ToString("00");
            MinuteBox.Text = time.Minutes.ToString("00");
        }
        RefreshPreview();
    }

    private void Value_TextChanged(object sender, TextChangedEventArgs e) => RefreshPreview();
    private void RefreshPreview()
    {
        // TextChanged can fire while InitializeComponent is still assigning the named elements, so
        // the preview waits until all three exist.
        if (PreviewText is null || HourBox is null || MinuteBox is null) return;
        if (int.TryParse(HourBox.Text, out var hour) && hour is >= 0 and <= 23 && int.TryParse(MinuteBox.Text, out var minute) && minute is >= 0 and <= 59)
            PreviewText.Text = $"{hour:00}:{minute:00}";
        else
            PreviewText.Text = "--:--";
    }

    private void SetHour(int value)
    {
        // Adding 24 before the modulo wraps one step below zero. For example, -1 becomes 23 and 24
        // becomes 00.
        HourBox.Text = ((value + 24) % 24).ToString("00");
        HourBox.Focus();
        HourBox.SelectAll();
    }

    private void SetMinute(int value)
    {
        MinuteBox.Text = ((value + 60) % 60).ToString("00");
        MinuteBox.Focus();
        MinuteBox.SelectAll();
    }

    /// <summary>
    /// Text that isn't a number counts as 0, so Up gives 01 and Down wraps to 23. The minute
    /// buttons behave the same way with 59.
    /// </summary>
    private void HourUp_Click(object sender, System.Windows.RoutedEventArgs e) => SetHour((int.TryParse(HourBox.Text, out var hour) ? hour : 0) + 1);
    private void HourDown_Click(object sender, System.Windows.RoutedEventArgs e) => SetHour((int.TryParse(HourBox.Text, out var hour) ? hour : 0) - 1);
    private void MinuteUp_Click(object sender, System.Windows.RoutedEventArgs e) => SetMinute((int.TryParse(MinuteBox.Text, out var minute) ? minute : 0) + 1);
    private void MinuteDown_Click(object sender, System.Windows.RoutedEventArgs e) => SetMinute((int.TryParse(MinuteBox.Text, out var minute) ? minute : 0) - 1);
    /// <summary>
    /// The button's Tag holds the minute to jump to, such as "30".
    /// </summary>
    private void QuickMinute_Click(object sender, System.Windows.RoutedEventArgs e) { if (sender is Button b && b.Tag is string value && int.TryParse(value, out var minute)) SetMinute(minute); }
    /// <summary>
    /// This blocks typed characters that are not digits. Range checks happen only in the preview
    /// and in UseTime.
    /// </summary>
    private void DigitsOnly(object sender, TextCompositionEventArgs e) => e.Handled = !Regex.IsMatch(e.Text, "^[0-9]+$");
    private void UseTime_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        var validHour = int.TryParse(HourBox.Text, out var h) && h is >= 0 and <= 23;
        var validMinute = int.TryParse(MinuteBox.Text, out var m) && m is >= 0 and <= 59;
        // The dialog stays open on invalid input so the user can correct it.
        if (!validHour || !validMinute) { AppPromptWindow.ShowInfo(this, "Check the time", "Enter an hour from 00 to 23 and a minute from 00 to 59."); return; }
        SelectedTime = $"{h:00}:{m:00}";
        DialogResult = true;
    }
    private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = false;
    private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed) DragMove(); }
}
