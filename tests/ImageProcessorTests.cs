/*
 * Tests ImageProcessor.Process on solid-colour pictures written to a temporary folder, which is
 * deleted after each test. The tests check layer placement, tiling, opacity, text counters and tag
 * macros, and resizing. They sample single pixels with a tolerance, or compare whole bitmaps
 * exactly.
 */
using SkiaSharp;
using SkiaSharp.Views.Mac;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Watermark.Tests
{
    public class ImageProcessorTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance, and so a new folder, for each test; Dispose removes it.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("imageprocessor").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Picture(string name, int w, int h, SKColor color)
        {
            string path = Path.Combine(dir, name);
            using (SKBitmap bitmap = new SKBitmap(w, h))
            {
                bitmap.Erase(color);
                // Encoded as PNG or JPEG by the name's ending; the quality of 90 matters only for
                // JPEG.
                File.WriteAllBytes(path, bitmap.Encode(name.EndsWith(".png") ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90).ToArray());
            }
            return path;
        }

        // a red stamp, 10 % of the picture's width, half as high
        private Layer Stamp()
        {
            // ImageSize 10 means 10 % of the picture's width, so on a 200-wide picture the stamp
            // covers exactly 20 × 10.
            return new Layer { ImageFileName = Picture("stamp.png", 40, 20, SKColors.Red), ImageSize = 10, UseImageTransparency = true, Transparency = 100 };
        }

        private static Layer Text(string text)
        {
            return new Layer { ImageFileName = "", Text = text, TextColor = new float[] { 0, 0, 0, 1 }, Transparency = 100 };
        }

        private static SKBitmap Run(string picture, List<Profile> profiles, string counter, bool highQuality, params Layer[] layers)
        {
            return new ImageProcessor(picture).Process(layers.ToList(), profiles, counter, highQuality).ToSKBitmap();
        }

        private static SKBitmap Run(string picture, params Layer[] layers)
        {
            return Run(picture, new List<Profile> { new Profile() }, "1", true, layers);
        }

        private static void Is(SKColor expected, SKBitmap bitmap, int x, int y)
        {
            SKColor c = bitmap.GetPixel(x, y);
            // Each colour channel may differ by up to 3, to allow for blending and JPEG rounding;
            // alpha is not checked.
            Assert.True(Math.Abs(c.Red - expected.Red) <= 3 && Math.Abs(c.Green - expected.Green) <= 3 && Math.Abs(c.Blue - expected.Blue) <= 3,
                $"({x},{y}) is {c}, expected {expected}");
        }

        private static bool Same(SKBitmap a, SKBitmap b)
        {
            // Exact equality: same size and every pixel identical.
            return a.Width == b.Width && a.Height == b.Height && a.Pixels.SequenceEqual(b.Pixels);
        }

        [Fact]
        public void PositionAndPaddingPlaceTheLayer()
        {
            string picture = Picture("white.png", 200, 100, SKColors.White);
            // Top-left corners for positions 0–8. Position 0 is the centre ((200−20)/2,
            // (100−10)/2), which ignores padding. Right and bottom come from 200−20−5 = 175 and
            // 100−10−7 = 83.
            int[] left = { 90, 5, 90, 175, 5, 175, 5, 90, 175 };
            int[] top = { 45, 7, 7, 7, 45, 45, 83, 83, 83 };

            for (int position = 0; position < 9; position++)
            {
                Layer stamp = Stamp();
                stamp.Position = position;
                stamp.PaddingHorizontally = 5;
                stamp.PaddingVertically = 7;
                SKBitmap result = Run(picture, stamp);

                int x = left[position], y = top[position];
                Is(SKColors.Red, result, x, y);
                // Red at both corners and white just outside them prove the stamp is exactly 20 ×
                // 10.
                Is(SKColors.Red, result, x + 19, y + 9);
                Is(SKColors.White, result, x - 1, y);
                Is(SKColors.White, result, x, y - 1);
                Is(SKColors.White, result, x + 20, y + 9);
                Is(SKColors.White, result, x + 19, y + 10);
            }
        }

        [Fact]
        public void TilingRepeatsWithThePaddingAsGap()
        {
            string picture = Picture("white.png", 200, 100, SKColors.White);
            Layer stamp = Stamp();
            stamp.PaddingHorizontally = 10;
            stamp.PaddingVertically = 20;

            stamp.TileHorizontally = true;
            SKBitmap across = Run(picture, stamp);
            // The first tile sits at the padding (10, 20) and then repeats every 30 px: 20 of
            // stamp and 10 of gap. Tiles span x 10–29, 40–59 and so on, and the last one (190) is
            // clipped.
            foreach (int x in new[] { 12, 42, 72, 192 })
                Is(SKColors.Red, across, x, 25);
            Is(SKColors.White, across, 5, 25);
            Is(SKColors.White, across, 35, 25);
            // Only one row of tiles without vertical tiling.
            Is(SKColors.White, across, 12, 55);

            stamp.TileVertically = true;
            SKBitmap both = Run(picture, stamp);
            foreach (int y in new[] { 25, 55, 85 })
                Is(SKColors.Red, both, 42, y);
            Is(SKColors.White, both, 42, 45);
            Is(SKColors.White, both, 35, 55);

            stamp.TileHorizontally = false;
            SKBitmap down = Run(picture, stamp);
            // Vertical tiling alone gives a single column at x 10–29.
            Is(SKColors.Red, down, 12, 85);
            Is(SKColors.White, down, 42, 55);
        }

        [Fact]
        public void TransparencyIsTheLayersOpacity()
        {
            string picture = Picture("white.png", 200, 100, SKColors.White);
            Layer stamp = Stamp();

            stamp.Transparency = 50;
            // Half-opaque red over white blends to about (255, 127, 127).
            Is(new SKColor(255, 127, 127), Run(picture, stamp), 5, 5);
            stamp.Transparency = 0;
            Is(SKColors.White, Run(picture, stamp), 5, 5);
            stamp.Transparency = 100;
            Is(SKColors.Red, Run(picture, stamp), 5, 5);
        }

        [Fact]
        public void CounterAndMacrosBecomeTheirValues()
        {
            // a JPEG whose Exif (IFD0) names the artist "Ann"
            string plain = Picture("plain.jpg", 300, 100, SKColors.White);
            byte[] jpeg = File.ReadAllBytes(plain);
            byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,
                1, 0, 0x3B, 0x01, 2, 0, 4, 0, 0, 0, (byte)'A', (byte)'n', (byte)'n', 0, 0, 0, 0, 0 };
            string tagged = Path.Combine(dir, "tagged.jpg");
            // The APP1 segment goes right after the two bytes of SOI.
            File.WriteAllBytes(tagged, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());

            Layer counter = Text("No. (counter)");
            counter.TextCounterStart = 5;
            counter.TextCounterIncrement = 2;
            // Counter "3" with start 5 and increment 2 gives 5 + (3 − 1) × 2 = 9.
            SKBitmap third = Run(tagged, new List<Profile>(), "3", true, counter);
            Assert.True(Same(Run(tagged, Text("No. 9")), third));
            Assert.False(Same(Run(tagged, Text("No. 8")), third));
            // Differs from no layer at all, so the text was really drawn.
            Assert.False(Same(Run(tagged), third));

            Assert.True(Same(Run(tagged, Text("by Ann")), Run(tagged, Text("by $(TagArtist)"))));
            // Without EXIF, the macro becomes empty text.
            Assert.True(Same(Run(plain, Text("by ")), Run(plain, Text("by $(TagArtist)"))));
        }

        [Fact]
        public void ResizeFitsBeforeOrAfterTheLayers()
        {
            string picture = Picture("wide.png", 400, 200, SKColors.White);
            Layer stamp = Stamp();
            stamp.PaddingHorizontally = 20;
            Profile resize = new Profile { ResizeEnabled = true, Width = 100, Height = 100 };
            // The disabled first profile must be ignored, or its width of 50 would apply. The
            // third profile fits the 400 × 200 picture into 100 × 100, which keeps the ratio at
            // 100 × 50.
            List<Profile> profiles = new List<Profile> { new Profile { Enabled = false, ResizeEnabled = true, Width = 50 }, new Profile(), resize };

            // before: the stamp is 10 wide, 20 px from the left of the 100 x 50 picture
            SKBitmap before = Run(picture, profiles, "1", true, stamp);
            Assert.Equal((100, 50), (before.Width, before.Height));
            Is(SKColors.Red, before, 25, 2);
            Is(SKColors.White, before, 10, 2);

            // after: the 400 x 200 result shrinks to a quarter, padding and stamp with it
            resize.ResizeBeforeWatermark = false;
            // The stamp is drawn 40 wide at x 20–59 on the full picture, and the quarter scale
            // moves it to x 5–14.
            SKBitmap after = Run(picture, profiles, "1", true, stamp);
            Assert.Equal((100, 50), (after.Width, after.Height));
            Is(SKColors.Red, after, 10, 2);
            Is(SKColors.White, after, 25, 2);

            resize.PreserveAspectRatio = false;
            // Without the aspect ratio, the exact 100 × 100 is used.
            SKBitmap exact = Run(picture, profiles, "1", true, stamp);
            Assert.Equal((100, 100), (exact.Width, exact.Height));

            // the preview: longer side 800, pixel values scaled with it
            SKBitmap preview = Run(Picture("big.png", 1600, 400, SKColors.White), new List<Profile>(), "1", false, stamp);
            Assert.Equal((800, 200), (preview.Width, preview.Height));
            Is(SKColors.Red, preview, 12, 2);
            Is(SKColors.White, preview, 8, 2);
        }
    }
}
