using System;
using System.Drawing;
using System.Linq;

namespace tormetro_world_cup_hash_fixer
{
    /// <summary>
    /// What the skin and its buttons share: the palette as text, colour lookup and cut corners.
    /// </summary>
    internal static class Theme
    {
        /// <summary>
        /// The palette as text: "Name=AARRGGBB" entries joined by ';'.
        /// </summary>
        internal static string ToText(ThemeColor[] palette)
        {
            return string.Join(";", palette.Select(c => c.Name + "=" + c.Value.ToArgb().ToString("X8")));
        }

        internal static ThemeColor[] FromText(string text)
        {
            return text.Split(';').Select(entry => entry.Split('='))
                .Select(parts => new ThemeColor(parts[0], Color.FromArgb(Convert.ToInt32(parts[1], 16)))).ToArray();
        }

        /// <summary>
        /// The palette's colour of that name, or the built-in one when the palette lacks it.
        /// </summary>
        internal static ThemeColor Pick(ThemeColor[] palette, ThemeColor[] builtIn, string name)
        {
            return palette.FirstOrDefault(c => c.Name == name) ?? builtIn.First(c => c.Name == name);
        }

        /// <summary>
        /// Paints the three outer pixels of each corner in color, so the shape looks rounded.
        /// </summary>
        internal static void CutCorners(Graphics g, Size size, Color color)
        {
            using (Brush brush = new SolidBrush(color))
            {
                int right = size.Width - 1;
                int bottom = size.Height - 1;
                foreach (Point corner in new[] { new Point(0, 0), new Point(right, 0), new Point(0, bottom), new Point(right, bottom) })
                {
                    int dx = corner.X == 0 ? 1 : -1;
                    int dy = corner.Y == 0 ? 1 : -1;
                    g.FillRectangle(brush, corner.X, corner.Y, 1, 1);
                    g.FillRectangle(brush, corner.X + dx, corner.Y, 1, 1);
                    g.FillRectangle(brush, corner.X, corner.Y + dy, 1, 1);
                }
            }
        }
    }
}
