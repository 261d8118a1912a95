/*
 * Draws watermarks onto one picture file and returns the result as an NSImage. Process loads the
 * picture, may resize it by the first enabled resizing profile, shrinks it for a preview unless
 * HighQuality is set, draws each layer in list order, and may resize again afterwards. Each layer
 * draws a border, a cross, an image, a QR code and text; the last three become separate bitmaps,
 * which Place positions or tiles. Process sets the scale field, and every later drawing step reads
 * it.
 */
using AppKit;
using QRCoder;
using SkiaSharp;
using SkiaSharp.Views.Mac;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Watermark
{
    public class ImageProcessor
    {
        // the preview (HighQuality off) is drawn with its longer side at most this many pixels
        private const int PreviewSize = 800;

        // columns (0 left, 1 centre, 2 right) and rows (0 top, 1 middle, 2 bottom) of Layer.Position 0 to 8
        private static readonly int[] Column = { 1, 0, 1, 2, 0, 2, 0, 1, 2 };
        /// <summary>
        /// Traced through both tables, Position 0 is the centre, 1 to 3 the top row from left to
        /// right, 4 and 5 the middle row's left and right, and 6 to 8 the bottom row.
        /// </summary>
        private static readonly int[] Row = { 1, 0, 0, 0, 1, 1, 2, 2, 2 };

        // the colour matrix that turns a picture gray (also for a profile's SaveAsGrayscale)
        internal static readonly float[] Grayscale = {
            0.299f, 0.587f, 0.114f, 0, 0,
            0.299f, 0.587f, 0.114f, 0, 0,
            0.299f, 0.587f, 0.114f, 0, 0,
            0, 0, 0, 1, 0 };

        private static readonly SKSamplingOptions Sampling = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear);

        /// <summary>
        /// Path of the source picture; Process decodes it and TextImage reads its metadata for tag
        /// macros.
        /// </summary>
        private string FileName;

        // pixel values of a layer (padding, widths, points) shrink with the preview, as the picture does
        private float scale = 1;

        public ImageProcessor(string FileName)
        {
            this.FileName = FileName;
        }

        /// <summary>
        /// The preview scale is taken after any resize-before step, and a resize-after step also
        /// stretches the drawn watermarks.
        /// </summary>
        public NSImage Process(List<Layer> Layers, List<Profile> Profiles, string Counter, bool HighQuality)
        {
            SKBitmap picture = Load(FileName);

            // Only the first profile with both Enabled and ResizeEnabled set decides resizing;
            // later ones are not consulted.
            Profile resize = Profiles.FirstOrDefault(p => p.Enabled && p.ResizeEnabled);
            if (resize != null && resize.ResizeBeforeWatermark)
                picture = Fit(picture, resize.Width, resize.Height, resize.PreserveAspectRatio);

            // Example: a 4000 x 3000 preview gives scale 800 / 4000 = 0.2 and is fitted to 800 x
            // 600; a 600 x 400 one gives min(1, 1.33) = 1 and stays; HighQuality always gives 1.
            scale = HighQuality ? 1 : Math.Min(1f, (float)PreviewSize / Math.Max(picture.Width, picture.Height));
            if (scale < 1)
                picture = Fit(picture, PreviewSize, PreviewSize, true);

            // Counter must be integer text or int.Parse throws; it only feeds the (counter) macro.
            int n = int.Parse(Counter);
            using (SKCanvas canvas = new SKCanvas(picture))
            {
                foreach (Layer layer in Layers)
                    DrawLayer(canvas, picture.Width, picture.Height, layer, n);
            }

            if (resize != null && !resize.ResizeBeforeWatermark)
                picture = Fit(picture, resize.Width, resize.Height, resize.PreserveAspectRatio);

            using (picture)
                return picture.ToNSImage();
        }

        #region layer

        /// <summary>
        /// A layer's parts go into an offscreen layer and are blended onto the picture once at
        /// Restore, so opacity applies to the combined result rather than to each overlapping
        /// stroke. Border, cross, image, QR code and text follow in that order, each over the one
        /// before.
        /// </summary>
        private void DrawLayer(SKCanvas canvas, int W, int H, Layer layer, int n)
        {
            // Transparency 0 to 100 maps to alpha 0 to 255 (40 gives 102); SaveLayer uses only the
            // paint's alpha.
            using (SKPaint opacity = new SKPaint { Color = SKColors.Black.WithAlpha((byte)Math.Round(layer.Transparency * 2.55)) })
            using (SKPaint pen = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke })
            {
                canvas.SaveLayer(opacity);

                if (layer.BorderWidth > 0)
                {
                    pen.Color = ToColor(layer.BorderColor);
                    pen.StrokeWidth = layer.BorderWidth * scale;
                    // The stroke is centred on the rectangle's edge, so half its width joins the
                    // indent: width 10 and indent 5 at scale 1 give inset 10, the stroke's outer
                    // edge lying 5 px in.
                    float inset = (layer.BorderIndent + layer.BorderWidth / 2f) * scale;
                    canvas.DrawRect(new SKRect(inset, inset, W - inset, H - inset), pen);
                }

                if (layer.CrossThinkness > 0)
                {
                    pen.Color = ToColor(layer.CrossColor);
                    pen.StrokeWidth = layer.CrossThinkness * scale;
                    canvas.DrawLine(0, 0, W, H, pen);
                    canvas.DrawLine(W, 0, 0, H, pen);
                }

                // An image path that names no existing file is skipped without error.
                if (!string.IsNullOrEmpty(layer.ImageFileName) && File.Exists(layer.ImageFileName))
                    Place(canvas, W, H, layer, LayerImage(layer, W));

                if (!string.IsNullOrEmpty(layer.QRCodeData))
                    Place(canvas, W, H, layer, QRCode(layer.QRCodeData, (int)(Math.Min(W, H) * layer.QRCodeZise / 100f)));

                if (!string.IsNullOrEmpty(layer.Text))
                    Place(canvas, W, H, layer, TextImage(layer, W, n));

                canvas.Restore();
            }
        }

        // draws the item at the layer's position, or repeated across / down with the padding as the gap, then lets it go
        private void Place(SKCanvas canvas, int W, int H, Layer layer, SKBitmap item)
        {
            // TextImage gives null for text with no measurable width.
            if (item == null)
                return;

            using (item)
            {
                float padX = layer.PaddingHorizontally * scale, padY = layer.PaddingVertically * scale;
                float x = Align(Column[layer.Position], W, item.Width, padX);
                float y = Align(Row[layer.Position], H, item.Height, padY);

                // With both tile flags on, every x spot pairs with every y spot, giving a grid
                // whose gaps are the padding.
                foreach (float tx in Spots(x, item.Width + padX, W, layer.TileHorizontally))
                    foreach (float ty in Spots(y, item.Height + padY, H, layer.TileVertically))
                        canvas.DrawBitmap(item, tx, ty);
            }
        }

        private static float Align(int where, int size, int item, float pad)
        {
            // With size 800, item 200, pad 20: left gives 20, centre (800 - 200) / 2 = 300
            // ignoring the pad, right 580. The centre case divides ints, dropping a half pixel.
            return where == 0 ? pad : where == 1 ? (size - item) / 2 : size - item - pad;
        }

        private static IEnumerable<float> Spots(float start, float step, int size, bool tile)
        {
            if (!tile)
            {
                yield return start;
                yield break;
            }
            // Steps back whole steps to the first spot at or before 0, so the grid passes through
            // the aligned spot and covers the edge: start 300, step 220 gives -140, 80, 300, 520,
            // 740 for size 800. Step must be positive for the loop to end.
            for (float s = start - (float)Math.Ceiling(start / step) * step; s < size; s += step)
                yield return s;
        }

        #endregion

        #region items

        private SKBitmap TextImage(Layer layer, int W, int n)
        {
            // Start 10, increment 5 and n 3 give 20; n 1 yields the start value itself.
            string text = layer.Text.Replace("(counter)", (layer.TextCounterStart + (n - 1) * layer.TextCounterIncrement).ToString());

            IReadOnlyList<MetadataExtractor.Directory> metadata = null;
            // Each macro key in the text becomes its tag's (Item2) description from the first
            // metadata directory of type Item3, or empty when none has it; metadata is read once
            // and only if some key occurs.
            foreach (var tag in MacrosesDataSource.GetSupportedMetadataTags().Where(t => text.Contains(t.Key)))
            {
                metadata = metadata ?? MetadataExtractor.ImageMetadataReader.ReadMetadata(FileName);
                text = text.Replace(tag.Key, metadata.Where(d => tag.Value.Item3.IsInstanceOfType(d) && d.ContainsTag(tag.Value.Item2))
                    .Select(d => d.GetDescription(tag.Value.Item2)).FirstOrDefault() ?? "");
            }

            // Style words match as substrings, so bold, italic and underline combine in one
            // string.
            string style = layer.TextStyle ?? "";
            SKTypeface face = SKTypeface.FromFamilyName(layer.FontName,
                style.Contains("bold") ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal,
                style.Contains("italic") ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright) ?? SKTypeface.Default;
            string[] lines = text.Split('\n');

            // Size 100 is only a probe; the real size is set once the widest line is known.
            using (SKFont font = new SKFont(face, 100) { Edging = layer.TextSmooth ? SKFontEdging.Antialias : SKFontEdging.Alias })
            using (SKPaint paint = new SKPaint { IsAntialias = layer.TextSmooth, Color = ToColor(layer.TextColor) })
            {
                float widest = lines.Max(l => font.MeasureText(l));
                if (widest <= 0)
                    return null;
                // Width grows linearly with size, so proportional text spans TextSize percent of
                // W: W 800, TextSize 50 and a widest line of 500 at size 100 give 100 * 400 / 500
                // = 80. W is already scaled, so only FontSize takes scale.
                font.Size = layer.TextSizeProportional ? 100 * W * layer.TextSize / 100f / widest : layer.FontSize * scale;
                widest = lines.Max(l => font.MeasureText(l));

                SKFontMetrics metrics = font.Metrics;
                // The emboss offset is a thirtieth of the size, never under one pixel.
                float outline = layer.TextOutlineSize * scale, depth = Math.Max(1, font.Size / 30);
                float margin = outline + font.Size / 10;
                // bw and bh are the unrotated text box: widest line and one spacing per line, plus
                // the margin each side.
                float bw = widest + 2 * margin, bh = lines.Length * font.Spacing + 2 * margin;

                double angle = layer.TextAngle * Math.PI / 180;
                float cos = (float)Math.Abs(Math.Cos(angle)), sin = (float)Math.Abs(Math.Sin(angle));
                // The bitmap bounds that box turned by TextAngle: bw x bh at 0 degrees, bh x bw at
                // 90, rounded up.
                SKBitmap item = new SKBitmap((int)Math.Ceiling(bw * cos + bh * sin), (int)Math.Ceiling(bw * sin + bh * cos));

                using (SKCanvas canvas = new SKCanvas(item))
                {
                    canvas.Clear();
                    // The origin moves to the bitmap's centre, turns by the negated angle and
                    // moves back half the box, so the box rotates about its own centre.
                    canvas.Translate(item.Width / 2f, item.Height / 2f);
                    canvas.RotateDegrees(-layer.TextAngle);
                    canvas.Translate(-bw / 2, -bh / 2);

                    // Draws every line shifted by d right and down; outline, emboss copies and
                    // fill all pass through here so they line up.
                    void DrawLines(SKPaint p, float d)
                    {
                        for (int i = 0; i < lines.Length; i++)
                        {
                            float lw = font.MeasureText(lines[i]);
                            float x = margin + d + (layer.TextAlign == "center" ? (widest - lw) / 2 : layer.TextAlign == "right" ? widest - lw : 0);
                            // Skia's Ascent is negative, so subtracting it puts the first baseline
                            // one ascent below the top margin.
                            float y = margin + d + i * font.Spacing - metrics.Ascent;
                            canvas.DrawText(lines[i], x, y, font, p);
                            if (style.Contains("underline"))
                                canvas.DrawRect(x, y + (metrics.UnderlinePosition ?? font.Size / 10), lw, metrics.UnderlineThickness ?? font.Size / 20, p);
                        }
                    }

                    if (outline > 0)
                    {
                        // Twice the outline size, since the fill drawn later covers the half
                        // inside the glyphs.
                        using (SKPaint stroke = new SKPaint { IsAntialias = layer.TextSmooth, Color = ToColor(layer.TextOutlineColor), Style = SKPaintStyle.Stroke, StrokeWidth = 2 * outline, StrokeJoin = SKStrokeJoin.Round })
                            DrawLines(stroke, 0);
                    }

                    // A light copy one depth up-left and a dark copy down-right go under the fill.
                    if (layer.TextEffects == "embossed" || layer.TextEffects == "transparent-embossed")
                    {
                        using (SKPaint edge = new SKPaint { IsAntialias = layer.TextSmooth, Color = SKColors.White.WithAlpha(180) })
                        {
                            DrawLines(edge, -depth);
                            edge.Color = SKColors.Black.WithAlpha(180);
                            DrawLines(edge, depth);
                        }
                        if (layer.TextEffects == "transparent-embossed")
                            paint.BlendMode = SKBlendMode.Clear;
                    }

                    DrawLines(paint, 0);
                }
                return item;
            }
        }

        private SKBitmap LayerImage(Layer layer, int W)
        {
            SKBitmap source = Load(layer.ImageFileName);
            if (!layer.UseImageTransparency)
            {
                // the image's own alpha gives way: it is laid on its transparency colour, whose pixels then turn transparent
                SKColor key = ToColor(layer.ImageTransparancyColor).WithAlpha(255);
                using (SKCanvas canvas = new SKCanvas(source))
                    canvas.DrawColor(key, SKBlendMode.DstOver);
                // Key 255,255,255 and pixel 250,248,251 differ by 5 + 7 + 4 = 16, under 24, so
                // that pixel goes transparent.
                source.Pixels = source.Pixels.Select(p => Math.Abs(p.Red - key.Red) + Math.Abs(p.Green - key.Green) + Math.Abs(p.Blue - key.Blue) < 24
                    ? SKColors.Transparent : p).ToArray();
            }

            // W 800 and ImageSize 25 give 200 px; never under 1.
            int w = Math.Max(1, (int)Math.Round(W * layer.ImageSize / 100f));
            using (SKBitmap sized = Fit(source, w, source.Height * (float)w / source.Width, false))
            {
                // Drawing through the paint into a fresh bitmap bakes the grayscale and emboss
                // filters into the item.
                SKBitmap item = new SKBitmap(sized.Width, sized.Height);
                using (SKCanvas canvas = new SKCanvas(item))
                using (SKPaint paint = new SKPaint())
                {
                    if (layer.ImageGrayscale)
                        paint.ColorFilter = SKColorFilter.CreateColorMatrix(Grayscale);
                    if (layer.ImageEmboss)
                    {
                        // The kernel sums to 1, so flat areas keep their colour while diagonal
                        // edges brighten or darken; ImageEmbossAdj 5 gives s 1.5. Alpha is not
                        // convolved.
                        float s = 1 + layer.ImageEmbossAdj / 10f;
                        paint.ImageFilter = SKImageFilter.CreateMatrixConvolution(new SKSizeI(3, 3), new float[] { -s, -s, 0, -s, 1, s, 0, s, s },
                            1, 0, new SKPointI(1, 1), SKShaderTileMode.Clamp, false);
                    }
                    canvas.Clear();
                    canvas.DrawBitmap(sized, 0, 0, paint);
                }
                return item;
            }
        }

        private static SKBitmap QRCode(string data, int size)
        {
            List<BitArray> modules;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData code = generator.CreateQrCode(data, QRCodeGenerator.ECCLevel.Q))
                modules = code.ModuleMatrix;

            // At least one pixel per module, so a tiny size is raised to the module count.
            size = Math.Max(size, modules.Count);
            // Cells are fractional: 120 px over 33 modules gives about 3.64 px each.
            float cell = (float)size / modules.Count;
            SKBitmap item = new SKBitmap(size, size);

            using (SKCanvas canvas = new SKCanvas(item))
            using (SKPaint paint = new SKPaint { Color = SKColors.Black })
            {
                canvas.Clear(SKColors.White);
                for (int y = 0; y < modules.Count; y++)
                    for (int x = 0; x < modules.Count; x++)
                        if (modules[y][x])
                            canvas.DrawRect(x * cell, y * cell, cell, cell, paint);
            }
            return item;
        }

        #endregion

        #region helpers

        private static SKBitmap Load(string path)
        {
            // Premultiplied BGRA lets SKCanvas draw into the bitmap and gives the pixel code one
            // known format.
            using (SKCodec codec = SKCodec.Create(path))
                return SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Bgra8888).WithAlphaType(SKAlphaType.Premul));
        }

        // a copy of the bitmap fitted into W x H, keeping its proportions when asked to, else exactly W x H; the bitmap is let go
        private static SKBitmap Fit(SKBitmap bitmap, float W, float H, bool keepAspect)
        {
            // 4000 x 3000 into 800 x 800 gives sx 0.2, sy 0.267; keeping aspect both become 0.2
            // for 800 x 600. Sides round to at least 1 px.
            float sx = W / bitmap.Width, sy = H / bitmap.Height;
            if (keepAspect)
                sx = sy = Math.Min(sx, sy);
            using (bitmap)
                return bitmap.Resize(new SKSizeI(Math.Max(1, (int)Math.Round(bitmap.Width * sx)), Math.Max(1, (int)Math.Round(bitmap.Height * sy))), Sampling);
        }

        private static SKColor ToColor(float[] c)
        {
            // Components are 0 to 1 in red, green, blue, alpha order, so four entries are needed;
            // empty gives black.
            if (c.Length == 0)
                return SKColors.Black;
            return new SKColor((byte)Math.Round(c[0] * 255), (byte)Math.Round(c[1] * 255), (byte)Math.Round(c[2] * 255), (byte)Math.Round(c[3] * 255));
        }

        #endregion
    }
}
