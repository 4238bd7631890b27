/*
 * Modal month-grid date picker. The constructor stores the date without its time, sets the visible
 * month to that date's month, and draws the grid. Every change (clicking a day, moving between
 * months, or Today) updates the state and rebuilds all 42 day buttons. The caller reads
 * SelectedDate after ShowDialog. It returns true from Choose and false from Cancel, and on Cancel
 * SelectedDate still holds the last clicked day.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PowerPilot;

public partial class DatePickerWindow : Window
{
    /// <summary>
    /// Always the first of a month, so AddMonths never has to clamp a day, as it would going from
    /// Jan 31 to Feb 28.
    /// </summary>
    private DateTime visibleMonth;

    public DateTime SelectedDate { get; private set; }

    public DatePickerWindow(DateTime initialDate)
    {
        InitializeComponent();
        SelectedDate = initialDate.Date;
        visibleMonth = new DateTime(initialDate.Year, initialDate.Month, 1);
        DrawCalendar();
    }

    private void DrawCalendar()
    {
        MonthText.Text = visibleMonth.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
        SelectedText.Text = "Selected: " + SelectedDate.ToString("ddd, dd MMM yyyy", CultureInfo.CurrentCulture);
        CalendarGrid.Children.Clear();

        var firstDay = new DateTime(visibleMonth.Year, visibleMonth.Month, 1);
        // DayOfWeek counts Sunday as 0, and this shifts it so Monday is 0. A month starting on
        // Sunday gives (0+6)%7 = 6, so the grid starts six days earlier, on a Monday, and a
        // Wednesday start gives 2.
        var daysFromMonday = ((int)firstDay.DayOfWeek + 6) % 7;
        var calendarStart = firstDay.AddDays(-daysFromMonday);
        var today = DateTime.Today;

        // Six weeks of seven days fit any month. A 31-day month starting on Sunday needs 6 leading
        // days plus 31, which is 37 cells.
        for (var index = 0; index < 42; index++)
        {
            var day = calendarStart.AddDays(index);
            var isSelected = day.Date == SelectedDate.Date;
            // The selected day is filled, days outside the visible month are dimmed, and today is
            // bold with a highlighted border unless it is also selected.
            var button = new Button
            {
                Style = (Style)FindResource("DayButton"),
                Content = day.Day.ToString(CultureInfo.InvariantCulture),
                Tag = day,
                Background = isSelected
                    ? new BrushConverter().ConvertFromString("#FF55D6FF") as Brush
                    : Brushes.Transparent,
                Foreground = isSelected
                    ? new BrushConverter().ConvertFromString("#FF06111A") as Brush
                    : new BrushConverter().ConvertFromString(day.Month == visibleMonth.Month ? "#FFEAF3FC" : "#FF607489") as Brush,
                FontWeight = isSelected || day.Date == today ? FontWeights.Bold : FontWeights.Normal,
                BorderBrush = day.Date == today && !isSelected
                    ? new BrushConverter().ConvertFromString("#FF55D6FF") as Brush
                    : new BrushConverter().ConvertFromString("#FF2E4A5E") as Brush,
                ToolTip = day.ToString("dddd, dd MMMM yyyy", CultureInfo.CurrentCulture)
            };

            button.Click += Day_Click;
            CalendarGrid.Children.Add(button);
        }
    }

    private void Day_Click(object sender, RoutedEventArgs e)
    {
        // Reads the date stored in the button's Tag when the grid was drawn.
        if (sender is Button { Tag: DateTime day })
        {
            // A day from an adjacent month becomes selected, but the visible month is left
            // unchanged.
            SelectedDate = day.Date;
            DrawCalendar();
        }
    }

    private void PreviousMonth_Click(object sender, RoutedEventArgs e)
    {
        // Month navigation only moves the view. SelectedDate stays the same.
        visibleMonth = visibleMonth.AddMonths(-1);
        DrawCalendar();
    }

    private void NextMonth_Click(object sender, RoutedEventArgs e)
    {
        visibleMonth = visibleMonth.AddMonths(1);
        DrawCalendar();
    }

    private void Today_Click(object sender, RoutedEventArgs e)
    {
        // DateTime.Today has no time part, which matches the stripped dates that selection
        // compares against.
        SelectedDate = DateTime.Today;
        visibleMonth = new DateTime(SelectedDate.Year, SelectedDate.Month, 1);
        DrawCalendar();
    }

    /// <summary>
    /// Setting DialogResult closes the window, and ShowDialog returns true to the caller.
    /// </summary>
    private void ChooseDate_Click(object sender, RoutedEventArgs e) => DialogResult = true;
    private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }
}
