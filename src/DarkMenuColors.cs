/*
 * Supplies a dark color scheme for WinForms tool strip menus. The drop-down background and the
 * whole image margin use one surface color. Selected items use one flat hover color for both
 * gradient ends. Item borders use a bright accent.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PowerPilot;

internal sealed class DarkMenuColors : ProfessionalColorTable
{
    private static readonly Color Surface = Color.FromArgb(13, 19, 28);
    private static readonly Color Hover = Color.FromArgb(24, 53, 72);
    private static readonly Color Accent = Color.FromArgb(85, 214, 255);
    public override Color ToolStripDropDownBackground => Surface;
    public override Color MenuBorder => Color.FromArgb(49, 80, 100);
    public override Color MenuItemBorder => Accent;
    public override Color MenuItemSelected => Hover;
    public override Color MenuItemSelectedGradientBegin => Hover;
    public override Color MenuItemSelectedGradientEnd => Hover;
    public override Color ImageMarginGradientBegin => Surface;
    public override Color ImageMarginGradientMiddle => Surface;
    public override Color ImageMarginGradientEnd => Surface;
}
