/*
 * Static drawing and layout helpers for the WinForms connection-diagram controls. They hold shared
 * pixel sizes and colors, style labels and combo boxes, compute a common width for a column of
 * controls, and paint probe connections, arrows, lines and an axle rotation symbol onto a caller's
 * Graphics. The drawing routines split their rectangle into parts and delegate:
 * DrawProbeConnectionAndArrow chains DrawProbeConnection, DrawLine and DrawArrowRight, and each
 * arrow routine fills its shaft through DrawLine before painting its end marks. Routines that
 * switch SmoothingMode to antialiasing save the previous mode and put it back before returning.
 * Every pen and brush is created per call and disposed in a using block.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    internal class DiagramHelper
    {
        #region Constants

        /// <summary>
        /// Shared pixel sizes read by the drawing routines; PEN_WIDTH is the thickness of every
        /// shaft filled through DrawLine, and ARROW_WIDTH is the cross size of the arrow that
        /// DrawProbeConnectionAndArrow draws at the end of its shaft.
        /// </summary>
        internal static int LINE_MARGIN = 8;
        internal static int PEN_WIDTH = 2;
        internal static int LINE_HEIGHT = 4;
        internal static int LINE_HEIGHT_GROUND = 2;
        internal static int ARROW_WIDTH = 9;
        internal static int ARROW_MARGIN = 3;
        internal static int PROBE_CONNECTION_HEIGHT = 39;
        internal static int POWER_SOURCE_LINE_MARGIN = 30;
        #region Colors

        /// <summary>
        /// Shared palette; InitLabels and InitControls use MACHINE_GRAY for label text and for the
        /// channel label background.
        /// </summary>
        internal static Color GROUND = Color.FromArgb(0x00, 0x00, 0x00);
        internal static Color BLACK = Color.FromArgb(0x00, 0x00, 0x00);
        internal static Color NEUTRAL_GRAY = Color.FromArgb(0xb4, 0xc1, 0xcc);
        internal static Color DARK_GRAY = Color.FromArgb(0x33, 0x3D, 0x47);
        internal static Color ALARM_BLUE = Color.FromArgb(0x2C, 0x90, 0xDC);
        internal static Color MACHINE_GRAY = Color.FromArgb(0x5B, 0x68, 0x71);
        internal static Color MELON_ORANGE = Color.FromArgb(0xF2, 0x6C, 0x4F);

        #endregion

        #region eAxle

        /// <summary>
        /// eAxle diagram settings; AXLE_PEN_WIDTH is the pen thickness for the arcs in
        /// DrawAxleRotation.
        /// </summary>
        internal static int AXLE_PEN_WIDTH = 4;
        internal static int AXLE_HEIGHT = 8;
        internal static int AXLE_ROTATION_HEIGHT = 24;

        internal static Color AXLE_BLUE_LIGHT = Color.FromArgb(0x2C, 0x90, 0xdc);
        internal static Color AXLE_BLUE_DARK = Color.FromArgb(0x2C, 0x90, 0xdc);

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Applies the shared label style: the connection label gets gray text on a transparent
        /// background, and the channel label gets the inverse, white text on gray. Either argument
        /// may be null and is then skipped.
        /// </summary>
        internal static void InitLabels(Label connectionLabel, Label connectionChannelLabel)
        {
            if (connectionLabel != null)
            {
                connectionLabel.ForeColor = MACHINE_GRAY;
                connectionLabel.BackColor = Color.Transparent;
            }
            if (connectionChannelLabel != null)
            {
                connectionChannelLabel.ForeColor = Color.White;
                connectionChannelLabel.BackColor = MACHINE_GRAY;
            }
        }

        /// <summary>
        /// Gives the label the same style as InitLabels and switches the combo box to DropDownList,
        /// so the user can only pick an existing entry and cannot type text. Null arguments are
        /// skipped.
        /// </summary>
        internal static void InitControls(Label connectionLabel, ComboBox connectionChannelComboBox)
        {
            if (connectionLabel != null)
            {
                connectionLabel.ForeColor = MACHINE_GRAY;
                connectionLabel.BackColor = Color.Transparent;
            }
            if (connectionChannelComboBox != null)
            {
                connectionChannelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }



        /// <summary>
        /// Returns the largest preferred width among the controls, never less than nMinSize; a null
        /// array or null entries leave the value unchanged. Labels and other controls count by
        /// their preferred width, and combo boxes by their measured text. Example: nMinSize 0, a
        /// label 40 wide and a combo whose text measures 60 with a 17-pixel scroll bar width gives
        /// 77.
        /// </summary>
        internal static int GetMaxWidthFromControls(int nMinSize, params Control[] controls)
        {
            int maxWidth = nMinSize;
            if (controls != null)
            {
                foreach (var control in controls)
                {
                    if (control is Label && (control as Label).PreferredWidth > maxWidth)
                    {
                        maxWidth = control.PreferredSize.Width;
                    }
                    else if (control is ComboBox)
                    {
                        // Only the combo's current Text is measured, not its item list, and the
                        // system vertical scroll bar width is added on top.
                        int scrollWidth = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                        maxWidth = System.Math.Max(TextRenderer.MeasureText(control.Text, control.Font).Width + scrollWidth, maxWidth);
                    }
                    else if (control != null)
                    {
                        if (control.PreferredSize.Width > maxWidth)
                        {
                            maxWidth = control.PreferredSize.Width;
                        }
                    }
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// Draws a probe symbol inside rectangle: an open ring 8 wide and 10 high centered on
        /// rectangle.Left at the top, a vertical shaft down from it, and a rightward arrow at the
        /// shaft's foot. Example with rectangle (100, 50, 40, 40): the ring is (96, 50, 8, 10), the
        /// shaft runs at x 100 from y 60 with height 40 - 10 - 4 = 26 to y 86, and the arrow box is
        /// (100, 82, 36, 9), centered on the shaft's end.
        /// </summary>
        internal static void DrawProbeConnectionAndArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            //
            // Probe connection.
            //
            {
                // The ring straddles rectangle.Left, so the shaft placed at the ring's horizontal
                // middle lines up with rectangle.Left.
                Rectangle rcConnection = new Rectangle(
                    new Point(rectangle.Left - 4, rectangle.Top),
                    new Size(8, 10));
                DrawProbeConnection(graphics, rcConnection, color);

                //
                // Line down, away from probe connection.
                //
                Rectangle rcLine = new Rectangle(
                    rcConnection.Left + rcConnection.Width / 2,
                    rcConnection.Bottom,
                    PEN_WIDTH,
                    rectangle.Height - rcConnection.Height - ARROW_WIDTH / 2);
                DrawLine(graphics, rcLine, color);

                //
                // Small arrow mark at end, indicating direction of data.
                //
                Rectangle rcArrow = new Rectangle(
                    rcLine.Left,
                    rcLine.Bottom - ARROW_WIDTH / 2,
                    rectangle.Width - rcConnection.Width / 2,
                    ARROW_WIDTH);
                // Passing Transparent as the start color means no circle, so the horizontal shaft
                // starts right at the vertical shaft and only the right end gets a head.
                DrawArrowRight(graphics, rcArrow, color, Color.Transparent, color);
            }
        }

        /// <summary>
        /// Draws a rotation symbol in rectangle. Two antialiased arcs of the bounded ellipse are
        /// drawn with AXLE_PEN_WIDTH, then a filled triangle whose base sits on rectangle.Bottom
        /// near the horizontal center. GDI+ measures angles clockwise from the positive x axis, so
        /// 90 degrees is the bottom of the ellipse.
        /// </summary>
        internal static void DrawAxleRotation(
            Graphics graphics,
            Rectangle rectangle,
            Color colorConnection)
        {
            SmoothingMode smoothingModePrev = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //
            //  U shape.
            //
            using (Pen pen = new Pen(colorConnection, AXLE_PEN_WIDTH))
            {
                // The arcs cover 110 to 340 degrees and 15 to 75 degrees. This leaves a gap at the
                // bottom (75 to 110), where the triangle is painted, and a smaller gap on the
                // right.
                graphics.DrawArc(pen, rectangle, 110, 230);
                graphics.DrawArc(pen, rectangle, 15, 60);
            }

            //
            //  Bottom arrow.
            //
            Point[] ptsLowerArrow = new Point[4];
            // The triangle's base runs from centerX - 3 to centerX + 10 on rectangle.Bottom, and
            // its apex is 12 pixels up at centerX + 4. The first point repeats as the last to
            // close the outline.
            ptsLowerArrow[0] = ptsLowerArrow[3] = new Point(
                    rectangle.Left + rectangle.Width / 2 - 3, 
                    rectangle.Bottom );
            ptsLowerArrow[1] = new Point(ptsLowerArrow[0].X + 7, 
                ptsLowerArrow[0].Y - 12);
            ptsLowerArrow[2] = new Point(ptsLowerArrow[0].X + 13, 
                ptsLowerArrow[0].Y);

            using (Brush brush = new SolidBrush(colorConnection))
            {
                graphics.FillPolygon(brush, ptsLowerArrow);
            }

            // Restores the caller's smoothing mode so later drawing on this Graphics is not
            // antialiased by accident.
            graphics.SmoothingMode = smoothingModePrev;
        }

        #region Connection

        /// <summary>
        /// Draws a 270-degree antialiased arc of the ellipse in rcConnection, from 45 through 315
        /// degrees. This leaves a 90-degree opening on the right side of the ring.
        /// </summary>
        private static void DrawProbeConnection(
                Graphics graphics,
                Rectangle rcConnection,
                Color colorConnection)
        {
            SmoothingMode smoothingModePrev = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(colorConnection, PEN_WIDTH))
            {
                graphics.DrawArc(pen, rcConnection, 45, 270);
            }
            graphics.SmoothingMode = smoothingModePrev;
        }

        #endregion
        #region Arrow

        /// <summary>
        /// Draws a vertical arrow running down rcArrow. A PEN_WIDTH shaft sits at the horizontal
        /// center, a filled circle of diameter rcArrow.Width sits at the top when colorStart is not
        /// Color.Transparent, and a filled head sits at the bottom when colorEnd is not
        /// Color.Transparent. Each present end shortens the shaft by Width / 2. Example: rcArrow
        /// (10, 0, 9, 50) with both ends gives a shaft at x 14, y 4, height 50 - 4 - 4 = 42.
        /// </summary>
        internal static void DrawArrowDown(
            Graphics graphics,
            Rectangle rcArrow,
            Color colorLine,
            Color colorStart,
            Color colorEnd)
        {
            Point location = new Point(
                rcArrow.Left + rcArrow.Width / 2,
                rcArrow.Top + (Color.Transparent != colorStart ? rcArrow.Width / 2 : 0));
            Size size = new Size(
                PEN_WIDTH,
                rcArrow.Height - (Color.Transparent != colorStart ? rcArrow.Width / 2 : 0) - (Color.Transparent != colorEnd ? rcArrow.Width / 2 : 0));
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode smoothingModePrev = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //
            // Circle
            //
            if (Color.Transparent != colorStart)
            {
                // The circle fills the top Width-by-Width square of rcArrow, so its center is
                // where the trimmed shaft begins.
                Rectangle rc = new Rectangle(rcArrow.Location, new Size(rcArrow.Width, rcArrow.Width));
                using (Brush brush = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brush, rc);
                }
            }

            //
            // Arrow
            //
            if (Color.Transparent != colorEnd)
            {
                // The head's outline starts at the shaft's left edge on rcArrow.Bottom, rises 12
                // pixels to the left edge of rcArrow, crosses to the right edge and drops back to
                // the shaft's right edge. It narrows from the full arrow width down to the shaft
                // width at the bottom.
                Point[] points = new Point[5];
                points[0] = points[4] = new Point(
                        rcLine.Left,
                        rcArrow.Bottom);
                points[1] = new Point(
                        rcArrow.Left,
                        points[0].Y - 12);
                points[2] = new Point(
                        rcArrow.Right,
                        points[0].Y - 12);
                points[3] = new Point(
                        rcLine.Right - 1,
                        rcArrow.Bottom);
                using (Brush brush = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brush, points);
                }
            }

            graphics.SmoothingMode = smoothingModePrev;
        }

        /// <summary>
        /// Same as DrawArrowDown with the ends swapped: the circle sits at the bottom of rcArrow
        /// and the head at the top. The shaft rectangle is computed the same way as in
        /// DrawArrowDown.
        /// </summary>
        internal static void DrawArrowUp(
            Graphics graphics,
            Rectangle rcArrow,
            Color colorLine,
            Color colorStart,
            Color colorEnd)
        {
            Point location = new Point(
                rcArrow.Left + rcArrow.Width / 2,
                rcArrow.Top + (Color.Transparent != colorStart ? rcArrow.Width / 2 : 0));
            Size size = new Size(
                PEN_WIDTH,
                rcArrow.Height - (Color.Transparent != colorStart ? rcArrow.Width / 2 : 0) - (Color.Transparent != colorEnd ? rcArrow.Width / 2 : 0));
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode smoothingModePrev = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //
            // Circle
            //
            if (Color.Transparent != colorStart)
            {
                // The circle fills the bottom Width-by-Width square of rcArrow.
                Rectangle rc = new Rectangle(
                    rcArrow.X,
                    rcArrow.Bottom - rcArrow.Width,
                    rcArrow.Width,
                    rcArrow.Width);
                using (Brush brush = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brush, rc);
                }
            }

            //
            // Arrow
            //
            if (Color.Transparent != colorEnd)
            {
                // The head narrows from the full arrow width 12 pixels below rcArrow.Top to the
                // shaft width at rcArrow.Top.
                Point[] points = new Point[5];
                points[0] = points[4] = new Point(
                        rcLine.Left,
                        rcArrow.Top);
                points[1] = new Point(
                        rcArrow.Left,
                        points[0].Y + 12);
                points[2] = new Point(
                        rcArrow.Right,
                        points[0].Y + 12);
                points[3] = new Point(
                        rcLine.Right - 1,
                        rcArrow.Top);
                using (Brush brush = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brush, points);
                }
            }

            graphics.SmoothingMode = smoothingModePrev;
        }

        /// <summary>
        /// Horizontal form of the arrow routines, with rcArrow.Height as the cross size. The shaft
        /// is PEN_WIDTH tall at the vertical center, an optional circle of diameter Height sits at
        /// the left, and an optional head ends at rcArrow.Right. Each present end shortens the
        /// shaft by Height / 2. It is private and is only reached through
        /// DrawProbeConnectionAndArrow.
        /// </summary>
        private static void DrawArrowRight(
            Graphics graphics,
            Rectangle rcArrow,
            Color colorLine,
            Color colorStart,
            Color colorEnd)
        {
            Point location = new Point(
                rcArrow.Left + (Color.Transparent != colorStart ? rcArrow.Height / 2 : 0),
                rcArrow.Top + rcArrow.Height / 2);
            Size size = new Size(
                rcArrow.Width - (Color.Transparent != colorStart ? rcArrow.Height / 2 : 0) - (Color.Transparent!= colorEnd ? rcArrow.Height / 2 : 0),
                PEN_WIDTH);
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode smoothingModePrev = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //
            // Circle
            //
            if (Color.Transparent != colorStart)
            {
                // The circle fills the left Height-by-Height square of rcArrow.
                Rectangle rc = new Rectangle(rcArrow.Location, new Size(rcArrow.Height, rcArrow.Height));
                using (Brush brush = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brush, rc);
                }
            }

            //
            // Arrow
            //
            if (Color.Transparent!= colorEnd)
            {
                // The head narrows from the full arrow height, 12 pixels left of rcArrow.Right, to
                // the shaft height at rcArrow.Right.
                Point[] points = new Point[5];
                points[0] = points[4] = new Point(
                        rcArrow.Right,
                        rcLine.Top);
                points[1] = new Point(
                        points[0].X - 12,
                        rcArrow.Top);
                points[2] = new Point(
                        points[0].X - 12,
                        rcArrow.Bottom);
                points[3] = new Point(
                        rcArrow.Right,
                        rcLine.Bottom - 1);
                using (Brush brush = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brush, points);
                }
            }

            graphics.SmoothingMode = smoothingModePrev;
        }

        #endregion
        #region Line

        /// <summary>
        /// Lines here are filled rectangles, not pen strokes, so rectangleLine gives both the
        /// length and the thickness.
        /// </summary>
        internal static void DrawLine(
            Graphics graphics, 
            Rectangle rectangleLine, 
            Color colorLine)
        {
            using (Brush brushLine = new SolidBrush(colorLine))
            {
                graphics.FillRectangle(brushLine, rectangleLine);
            }
        }

        /// <summary>
        /// Fills rcLine with a top-to-bottom gradient from colorGradientStart to colorGradientEnd,
        /// shading the line across its thickness.
        /// </summary>
        internal static void DrawHorizontalPhaseLine(
            Graphics graphics,
            Rectangle rcLine,
            Color colorGradientStart,
            Color colorGradientEnd)
        {
            using (Brush brushLine = new System.Drawing.Drawing2D.LinearGradientBrush(
                    rcLine, colorGradientStart, colorGradientEnd,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(brushLine, rcLine);
            }
        }

        /// <summary>
        /// Dashed form of DrawHorizontalPhaseLine: it fills 10-pixel segments with 10-pixel gaps,
        /// all painted with one gradient brush built over the whole rcLine. Clipping trims the last
        /// segment at rcLine.Right, and ResetClip leaves the Graphics with no clip region
        /// afterwards. Example: rcLine x 0 to 45 fills 0-10, 20-30, and 40-50 clipped to 40-45.
        /// </summary>
        internal static void DrawHorizontalNeutralLine(
            Graphics graphics,
            Rectangle rcLine,
            Color colorGradientStart,
            Color colorGradientEnd)
        {
            using (Brush brushLine = new System.Drawing.Drawing2D.LinearGradientBrush(
                    rcLine, colorGradientStart, colorGradientEnd,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                graphics.SetClip(rcLine);
                int segmentBreaks = 10;
                Point location = rcLine.Location;
                while (location.X < rcLine.Right)
                {
                    Rectangle rcBrush = new Rectangle(location, new Size(segmentBreaks, rcLine.Height));
                    graphics.FillRectangle(brushLine, rcBrush);
                    location.X = rcBrush.Right + segmentBreaks;
                }
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Fills rcLine with a left-to-right gradient, shading a vertical line across its width.
        /// </summary>
        internal static void DrawVerticalGradientLine(
            Graphics graphics,
            Rectangle rcLine,
            Color colorGradientStart,
            Color colorGradientEnd)
        {
            using (Brush brushLine = new System.Drawing.Drawing2D.LinearGradientBrush(
                    rcLine, colorGradientStart, colorGradientEnd,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            {
                graphics.FillRectangle(brushLine, rcLine);
            }
        }

        #endregion

        #endregion
    }
}
