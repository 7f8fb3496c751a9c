using System;
using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Draws a single-line run of text as a GlyphRun. It can also be used only to measure text by
    /// passing a null DrawingContext.
    /// </summary>
    public static class TextGlyph
    {
        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="glyphTypeface">The glyph typeface.</param>
        /// <param name="topLeft">The top left.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="size">The size.</param>
        /// <param name="rightAlign">if set to <c>true</c> [right align].</param>
        /// <param name="pixelsPerDip">The pixels per dip.</param>
        /// <param name="textWidth">Width of the text.</param>
        /// <param name="textHeight">Height of the text.</param>
        /// <param name="baseLine">The base line.</param>
        /// <returns></returns>
        public static bool DrawText(DrawingContext dc, string text, GlyphTypeface glyphTypeface, Point topLeft,
            Brush brush, double size, bool rightAlign, float pixelsPerDip, out double textWidth, out double textHeight,
            out double baseLine)
        {
            textWidth = 0.0;
            textHeight = 0.0;
            baseLine = 0;

            if (string.IsNullOrEmpty(text))
                return false;

            ushort[] glyphIndices = new ushort[text.Length];
            double[] advanceWidths = new double[text.Length];


            if (glyphTypeface == null)
            {
                return false;
            }

            for (int i = 0; i < text.Length; i++)
            {
                ushort glyphIndex;
                ushort glyphsToUse = 0;
                // Characters with no glyph in the font fall back to glyph index 0, which is the
                // font's missing-glyph glyph, so the run always has one glyph per character.
                if (glyphTypeface.CharacterToGlyphMap.TryGetValue(text[i], out glyphIndex))
                    glyphsToUse = glyphIndex;

                glyphIndices[i] = glyphsToUse;

                // Advance widths are in em units, so multiplying by the em size gives WPF units.
                double width = glyphTypeface.AdvanceWidths[glyphsToUse] * size;

                advanceWidths[i] = width;
                textWidth += width;
                double height = glyphTypeface.AdvanceHeights[glyphsToUse] * size;
                if (height > textHeight) textHeight = height;
            }

            // This overwrites the maximum advance height gathered in the loop: the reported height
            // is always the font's line height.
            textHeight = glyphTypeface.Height * size;
            baseLine = glyphTypeface.Baseline * size;

            // With a null context, the method only measures: widths and heights are filled in and
            // nothing is drawn.
            if (dc == null)
                return true;

            // GlyphRun places glyphs on the baseline, so the baseline offset is added to turn
            // topLeft into the origin. When right-aligned, topLeft.X is the right edge of the
            // text.
            Point textLocation = new Point(topLeft.X - (rightAlign ? textWidth : 0d), topLeft.Y + baseLine);
            GlyphRun glyphRun = new GlyphRun(
                glyphTypeface,
                0,
                false,
                size,
                pixelsPerDip,
                glyphIndices,
                textLocation,
                advanceWidths,
                null,
                null,
                null,
                null,
                null,
                null);

            dc.DrawGlyphRun(brush, glyphRun);
            return true;
        }

        public static bool DrawText(DrawingContext dc, string text, GlyphTypeface glyphTypeface, Point topLeft,
            Brush brush, double size, bool rightAlign, float pixelsPerDip, out double textWidth, out double textHeight)
        {
            double baseLine;
            return DrawText(dc, text, glyphTypeface, topLeft, brush, size, rightAlign, pixelsPerDip, out textWidth,
                out textHeight, out baseLine);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="topLeft">The top left.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="size">The size.</param>
        /// <param name="pixelsPerDip">The pixels per dip.</param>
        /// <param name="advanceWidth">Width of the text.</param>
        /// <param name="textHeight">Height of the text.</param>
        /// <returns></returns>
        public static bool DrawText(DrawingContext dc, string text, Point topLeft, Brush brush, double size,
            float pixelsPerDip,
            out double advanceWidth, out double textHeight)
        {
            return DrawText(dc, text, topLeft, brush, size, pixelsPerDip, false, out advanceWidth, out textHeight);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="topLeft">The top left.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="size">The size.</param>
        /// <param name="pixelsPerDip">The pixels per dip.</param>
        /// <param name="rightAlign">if set to <c>true</c> [right align].</param>
        /// <param name="advanceWidth">Width of the text.</param>
        /// <param name="textHeight">Height of the text.</param>
        /// <returns></returns>
        public static bool DrawText(DrawingContext dc, string text, Point topLeft, Brush brush, double size,
            float pixelsPerDip,
            bool rightAlign, out double advanceWidth, out double textHeight)
        {
            advanceWidth = Double.NaN;
            textHeight = Double.NaN;

            if (string.IsNullOrEmpty(text))
                return false;

            // Uses the shared default typeface. Fonts without a glyph typeface, such as some
            // composite fonts, cause a false result.
            var typeface = FontFactory.GetTypeface();

            if (typeface == null)
                return false;

            GlyphTypeface gt;
            if (!typeface.TryGetGlyphTypeface(out gt))
                return false;

            if (gt == null)
                return false;

            return DrawText(dc, text, gt, topLeft, brush, size, rightAlign, pixelsPerDip, out advanceWidth,
                out textHeight);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="topLeft">The top left.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="pixelsPerDip">The pixels per dip.</param>
        /// <param name="rightAlign">if set to <c>true</c> [right align].</param>
        /// <returns></returns>
        public static bool DrawText(DrawingContext dc, string text, Point topLeft, Brush brush, float pixelsPerDip,
            bool rightAlign = false)
        {
            return DrawText(dc, text, topLeft, brush, FontFactory.GetPreferredSize(), pixelsPerDip, rightAlign,
                out var _,
                out var _);
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="rect">The rectangle.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="pixelsPerDip">The pixels per dip.</param>
        /// <param name="alignment">The alignment.</param>
        /// <returns></returns>
        public static bool DrawText(DrawingContext dc, string text, Rect rect, Brush brush, float pixelsPerDip, TextAlignment alignment = TextAlignment.Left)
        {
            Size size;
            // Measures at the preferred size with a null context, then scales the font by the
            // smaller fit ratio so that the text fits the rectangle on both axes.
            if (!GetTextSize(text, out size))
                return false;

            double dx = rect.Width / size.Width;
            double dy = rect.Height / size.Height;
            double min = Math.Min(dx, dy);

            double x = rect.Left;
            switch (alignment)
            {
                // right:
                case TextAlignment.Right:
                    // Alignment uses the scaled text width, so right and center placement match
                    // the width of the text as it is drawn.
                    x = rect.Right - size.Width * min;
                    break;

                // center:
                case TextAlignment.Center:
                    x = rect.Left + (rect.Width / 2) - (size.Width * min / 2);
                    break;

                // default: left:
                case TextAlignment.Left:
                    break;
            }

            // The clip is pushed before drawing and popped afterward. The Push and Pop calls must
            // stay paired on this context.
            dc.PushClip(GeometryBuilder.CreateRectangle(rect));

            double textWidth, textHeight;
            DrawText(dc, text, new Point(x, rect.Top), brush, (FontFactory.GetPreferredSize() * min),
                pixelsPerDip, false, out textWidth, out textHeight);

            dc.Pop();
            return true;
        }

        public static bool GetTextSize(string text, out Size size)
        {
            size = Size.Empty;
            double width, height;
            // A NaN pixels-per-dip value is harmless here, because no GlyphRun is created when the
            // context is null.
            if (!DrawText(null, text, new Point(0d, 0d), null, FontFactory.GetPreferredSize(), float.NaN, false, out width, out height))
                return false;
            size = new Size(width, height);
            return true;
        }
    }
}
