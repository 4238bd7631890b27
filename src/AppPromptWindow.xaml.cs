/*
 * Builds modal message dialogs through two static helpers: ShowInfo shows a blue "i" with a single
 * OK button, and Confirm shows a gold "!" with Continue and Cancel. The private constructor sets
 * the owner, text, glyph and buttons from its flags, and the click handlers end the dialog by
 * setting DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PowerPilot;

public partial class AppPromptWindow : Window
{
    private readonly bool confirmation;

    public static void ShowInfo(Window owner, string title, string message)
    {
        new AppPromptWindow(owner, title, message, false, false).ShowDialog();
    }

    public static bool Confirm(Window owner, string title, string message)
    {
        // ShowDialog returns a nullable bool, so comparing with true makes Cancel, or closing any
        // other way, count as declined.
        return new AppPromptWindow(owner, title, message, true, true).ShowDialog() == true;
    }

    private AppPromptWindow(
        Window owner,
        string title,
        string message,
        bool isWarning,
        bool confirm)
    {
        InitializeComponent();
        Owner = owner;
        confirmation = confirm;
        DialogTitle.Text = title;
        MessageText.Text = message;
        GlyphText.Text = isWarning ? "!" : "i";
        GlyphText.Foreground = isWarning
            ? Brushes.Gold
            : new BrushConverter().ConvertFromString("#FF72DEFF") as Brush;
        ConfirmButton.Content = confirm ? "Continue" : "OK";
        CancelButton.Visibility = confirm ? Visibility.Visible : Visibility.Collapsed;
    }

    private void Confirm_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult closes the modal window, and ShowDialog then returns true.
        DialogResult = true;
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }
}
