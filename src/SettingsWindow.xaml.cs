/*
 * A dialog for choosing a countdown length in seconds from a row of buttons. Each button carries
 * its seconds value in Tag. Every selection restyles all buttons so that only the matching one is
 * highlighted. Save and Cancel just set DialogResult, leaving SelectedSeconds for the opener to
 * read. PowerPilotSettings holds the stored value, which defaults to 10.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
namespace PowerPilot;

public partial class SettingsWindow : System.Windows.Window
{
    public int SelectedSeconds { get; private set; }

    public SettingsWindow(int currentSeconds)
    {
        InitializeComponent();
        SelectedSeconds = currentSeconds;
        // The initial value is highlighted as well. If no button's Tag matches it, none is
        // highlighted, but the text still shows the value.
        UpdateChoices();
    }

    private void Duration_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Buttons whose Tag is missing or not a whole number are ignored.
        if (sender is Button b && b.Tag is string s && int.TryParse(s, out var seconds))
        {
            SelectedSeconds = seconds;
            UpdateChoices();
        }
    }

    private void UpdateChoices()
    {
        foreach (var button in DurationChoices.Children.OfType<Button>())
        {
            var selected = int.TryParse(button.Tag?.ToString(), out var seconds) && seconds == SelectedSeconds;
            button.Background = selected ? (Brush)new BrushConverter().ConvertFromString("#FF55D6FF") : (Brush)new BrushConverter().ConvertFromString("#FF152230");
            button.Foreground = selected ? (Brush)new BrushConverter().ConvertFromString("#FF06111A") : (Brush)new BrushConverter().ConvertFromString("#FFDBE9F4");
            button.BorderBrush = selected ? (Brush)new BrushConverter().ConvertFromString("#FF8CE7FF") : (Brush)new BrushConverter().ConvertFromString("#FF2E4A5E");
        }
        // For example, 60 reads "1 minute", while 30 or 120 read as raw seconds.
        SelectionText.Text = SelectedSeconds == 60 ? "Selected: 1 minute" : $"Selected: {SelectedSeconds} seconds";
    }

    private void Save_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = true;
    private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = false;
    /// <summary>
    /// Pressing the left button anywhere that raises this event drags the window.
    /// </summary>
    private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed) DragMove(); }
}

public sealed class PowerPilotSettings
{
    public int CountdownSeconds { get; set; } = 10;
}
