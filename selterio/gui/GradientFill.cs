using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace selterio.gui
{
    public static class GradientFill
    {
        public enum FillDirection { TopToBottom }

        /// <summary>
        /// Fills rect from color1 at its top to color2 at its bottom. An empty rectangle, such as
        /// a band of width 0, has nothing to fill.
        /// </summary>
        public static void Fill(Graphics g, Rectangle rect, Color color1, Color color2, FillDirection direction)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, color1, color2, LinearGradientMode.Vertical))
                g.FillRectangle(brush, rect);
        }
    }
}
