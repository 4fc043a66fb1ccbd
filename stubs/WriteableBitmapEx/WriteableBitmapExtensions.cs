// Stand-in for the package WriteableBitmapEx, which is not served here: a small working
// replacement with only what the chart calls. It writes the pixels of a Pbgra32 WriteableBitmap
// itself; lines are clipped to the bitmap and drawn without antialiasing.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Creates the bitmaps the extensions draw on.
    /// </summary>
    public static class BitmapFactory
    {
        public static WriteableBitmap New(int pixelWidth, int pixelHeight)
        {
            // A bitmap needs at least one pixel each way.
            return new WriteableBitmap(Math.Max(pixelWidth, 1), Math.Max(pixelHeight, 1), 96.0, 96.0, PixelFormats.Pbgra32, null);
        }
    }

    /// <summary>
    /// Keeps the bitmap locked while it is drawn on. Contexts nest: the first one locks the
    /// bitmap, the last one disposed marks it dirty and unlocks it.
    /// </summary>
    public struct BitmapContext : IDisposable
    {
        private static readonly Dictionary<WriteableBitmap, int> LockCounts = new Dictionary<WriteableBitmap, int>();

        internal BitmapContext(WriteableBitmap bitmap)
        {
            WriteableBitmap = bitmap;
            LockCounts.TryGetValue(bitmap, out int count);
            if (count == 0)
            {
                bitmap.Lock();
            }
            LockCounts[bitmap] = count + 1;
        }

        public WriteableBitmap WriteableBitmap { get; }

        internal int Width => WriteableBitmap.PixelWidth;

        internal int Height => WriteableBitmap.PixelHeight;

        // Pixels from one row to the next, in 32-bit pixels.
        internal int Stride => WriteableBitmap.BackBufferStride / 4;

        internal unsafe Span<int> Pixels => new Span<int>((void*)WriteableBitmap.BackBuffer, Stride * Height);

        public void Dispose()
        {
            int count = LockCounts[WriteableBitmap] - 1;
            if (count > 0)
            {
                LockCounts[WriteableBitmap] = count;
                return;
            }

            LockCounts.Remove(WriteableBitmap);
            WriteableBitmap.AddDirtyRect(new Int32Rect(0, 0, Width, Height));
            WriteableBitmap.Unlock();
        }
    }

    /// <summary>
    /// Drawing on a <see cref="WriteableBitmap"/>.
    /// </summary>
    public static class WriteableBitmapExtensions
    {
        public static BitmapContext GetBitmapContext(this WriteableBitmap bmp)
        {
            return new BitmapContext(bmp);
        }

        public static void Clear(this WriteableBitmap bmp)
        {
            using (var context = bmp.GetBitmapContext())
            {
                context.Pixels.Clear();
            }
        }

        public static void Clear(this WriteableBitmap bmp, Color color)
        {
            using (var context = bmp.GetBitmapContext())
            {
                context.Pixels.Fill(ToPixel(color));
            }
        }

        /// <summary>
        /// Fills the rectangle from (x1, y1) up to, but not including, (x2, y2).
        /// </summary>
        public static void FillRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            using (var context = bmp.GetBitmapContext())
            {
                int left = Math.Max(Math.Min(x1, x2), 0);
                int right = Math.Min(Math.Max(x1, x2), context.Width);
                int top = Math.Max(Math.Min(y1, y2), 0);
                int bottom = Math.Min(Math.Max(y1, y2), context.Height);
                if (left >= right)
                {
                    return;
                }

                int pixel = ToPixel(color);
                Span<int> pixels = context.Pixels;
                for (int y = top; y < bottom; y++)
                {
                    pixels.Slice(y * context.Stride + left, right - left).Fill(pixel);
                }
            }
        }

        public static void DrawLine(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            DrawLine(bmp, x1, y1, x2, y2, color, 1, 1, 0);
        }

        /// <summary>
        /// Draws a line of the given thickness.
        /// </summary>
        public static void DrawLineAa(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color, int strokeThickness)
        {
            DrawLine(bmp, x1, y1, x2, y2, color, strokeThickness, 1, 0);
        }

        /// <summary>
        /// Draws a line of dots dotLength pixels long with dotSpace pixels between them.
        /// </summary>
        public static void DrawLineDotted(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, int dotSpace, int dotLength, Color color)
        {
            DrawLine(bmp, x1, y1, x2, y2, color, 1, dotLength, dotSpace);
        }

        // Clips the line to the bitmap, then walks it with Bresenham's algorithm, drawing a square
        // of the thickness at each pixel that falls on a dot.
        private static void DrawLine(WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color, int thickness, int dotLength, int dotSpace)
        {
            using (var context = bmp.GetBitmapContext())
            {
                int margin = thickness / 2;
                if (!Clip(ref x1, ref y1, ref x2, ref y2, -margin, -margin, context.Width - 1 + margin, context.Height - 1 + margin))
                {
                    return;
                }

                int pixel = ToPixel(color);
                Span<int> pixels = context.Pixels;
                int dx = Math.Abs(x2 - x1), sx = x1 < x2 ? 1 : -1;
                int dy = -Math.Abs(y2 - y1), sy = y1 < y2 ? 1 : -1;
                int error = dx + dy;
                int period = dotLength + dotSpace;
                for (int step = 0; ; step++)
                {
                    if (step % period < dotLength)
                    {
                        for (int y = y1 - margin; y < y1 - margin + thickness; y++)
                        {
                            for (int x = x1 - margin; x < x1 - margin + thickness; x++)
                            {
                                if (x >= 0 && x < context.Width && y >= 0 && y < context.Height)
                                {
                                    pixels[y * context.Stride + x] = pixel;
                                }
                            }
                        }
                    }

                    if (x1 == x2 && y1 == y2)
                    {
                        break;
                    }

                    int doubled = 2 * error;
                    if (doubled >= dy)
                    {
                        error += dy;
                        x1 += sx;
                    }
                    if (doubled <= dx)
                    {
                        error += dx;
                        y1 += sy;
                    }
                }
            }
        }

        // Liang-Barsky clipping of the line to the rectangle; false when nothing of it is inside.
        private static bool Clip(ref int x1, ref int y1, ref int x2, ref int y2, int left, int top, int right, int bottom)
        {
            double dx = (double)x2 - x1, dy = (double)y2 - y1;
            double enter = 0, leave = 1;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { (double)x1 - left, (double)right - x1, (double)y1 - top, (double)bottom - y1 };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                    {
                        return false;
                    }
                    continue;
                }

                double t = q[i] / p[i];
                if (p[i] < 0)
                {
                    enter = Math.Max(enter, t);
                }
                else
                {
                    leave = Math.Min(leave, t);
                }
            }
            if (enter > leave)
            {
                return false;
            }

            double startX = x1, startY = y1;
            x1 = (int)Math.Round(startX + enter * dx);
            y1 = (int)Math.Round(startY + enter * dy);
            x2 = (int)Math.Round(startX + leave * dx);
            y2 = (int)Math.Round(startY + leave * dy);
            return true;
        }

        // A color as a premultiplied BGRA pixel.
        private static int ToPixel(Color color)
        {
            int a = color.A;
            int r = color.R * a / 255;
            int g = color.G * a / 255;
            int b = color.B * a / 255;
            return (a << 24) | (r << 16) | (g << 8) | b;
        }
    }
}
