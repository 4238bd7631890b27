using System.Windows;

namespace PowerPilot;

public partial class App : Application
{
}
