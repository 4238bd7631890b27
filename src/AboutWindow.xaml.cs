/*
 * Dialog window that closes from its button and can be moved by dragging with the left mouse
 * button.
 */
using System.Windows;
using System.Windows.Input;

namespace PowerPilot;

public partial class AboutWindow : Window
{
    public AboutWindow() => InitializeComponent();

    private void Close_Click(object sender, RoutedEventArgs e) => Close();
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { if (e.ButtonState == MouseButtonState.Pressed) DragMove(); }
}
