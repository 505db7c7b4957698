/*
 * Converts images between byte arrays, GDI+ bitmaps and WPF BitmapImages, and turns colour strings
 * into WPF brushes. It also tests whether a bitmap holds fewer than two distinct colours and
 * scales bitmaps to a given width. Conversions pass through MemoryStreams and re-encode as JPEG,
 * PNG or BMP depending on direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Drawing.Drawing2D;

namespace LanleTor.Helper
{
    public class GraphicsHelper
    {

        public static byte[] BitmapToByteArray(Bitmap imageIn)
        {
            MemoryStream stream = new MemoryStream();
            // JPEG encoding is lossy and drops alpha, so a transparent bitmap does not round-trip
            // exactly through these bytes.
            imageIn.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
            return stream.ToArray();
        }
        public static Bitmap ByteArrayToBitmap(byte[] byteArrayIn)
        {
            // The stream is left open because GDI+ needs the source stream for the whole life of
            // an Image created by FromStream.
            MemoryStream ms = new MemoryStream(byteArrayIn);
            return (Bitmap)System.Drawing.Image.FromStream(ms);
        }

        public static BitmapImage BitmapToWPFBitmap(Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();
            // Re-encoding as PNG keeps transparency. BitmapImage then reads from its own copy of
            // the encoded bytes.
            bitmap.Save(stream, ImageFormat.Png);
            BitmapImage BitImg = new BitmapImage();
            BitImg.BeginInit();
            BitImg.StreamSource = new MemoryStream(stream.ToArray());
            BitImg.EndInit();
            return BitImg;
        }

        public static Bitmap WPFBitmapToBitmap(BitmapImage  bitmapimage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapimage));
                enc.Save(outStream);
                using (System.Drawing.Bitmap copy = new System.Drawing.Bitmap(outStream))
                {
                    // The copy constructor detaches the result from outStream, which is disposed
                    // when this method returns.
                    return new System.Drawing.Bitmap(copy);
                }
            }
        }
     
        public static System.Windows.Media.Brush HexToBrush(string hex)
        {
            // Accepts the forms BrushConverter understands, such as "#FF0000", "#80FF0000" or a
            // named colour.
            BrushConverter conv = new BrushConverter();
            return (System.Windows.Media.Brush)conv.ConvertFromString(hex);
        }

        public static bool isEmpty(Bitmap bitmap)
        {
            // Returns true exactly when the bitmap holds fewer than two distinct ARGB values, so
            // an all-white, single-colour or zero-size image counts as empty and any second colour
            // makes it non-empty. For example, a 10x10 image that is black except for one red
            // pixel gives false.
            var isThereAnything= false;

            List<System.Drawing.Color> colors = new List<System.Drawing.Color>();

            int count = 0;
            System.Drawing.Color last= System.Drawing.Color.Empty;

            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    var pixel = bitmap.GetPixel(x, y);
                    // Flags any pixel other than opaque white.
                    if (pixel.A != 255 || pixel.R != 255 || pixel.G != 255 || pixel.B != 255)
                    {
                        isThereAnything = true;
                    }
                    if (last == System.Drawing.Color.Empty)
                    {
                        last = pixel;
                    }
                    var countintokens = true;
                    // Linear search of the distinct colours seen so far, compared channel by
                    // channel.
                    for (int i = 0; i < colors.Count;i++)
                    {
                        if (colors[i].A == pixel.A)
                        {
                            if (colors[i].R == pixel.R)
                            {
                                if (colors[i].G == pixel.G)
                                {
                                    if (colors[i].B == pixel.B)
                                    {
                                        countintokens = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (countintokens)
                    {
                        count++;
                        last = pixel;
                        colors.Add(pixel);
                    }
                }
                // A second colour already decides that the image is not empty.
                if(count > 1)
                {
                    break;
                }
            }
            // count and colors.Count grow together, so this holds when a single non-white colour
            // fills the whole image.
            if(isThereAnything&& colors.Count<3& count<2)
            {
                return true;
            }

            if(!isThereAnything)
            {
                return true;
            }
            return false;
        }

        public static Bitmap ShrinkBitmap(Bitmap bmp, double w, double h)
        {
            // The h argument is ignored, and the height follows from w and the source aspect
            // ratio.
            return ResizeMe(bmp, w);
        }
        private static Bitmap ResizeMe(System.Drawing.Image srcImg, double dblWidth)
        {

            // For example, a 200x100 source at width 50 gives height 25. Fractional sizes are
            // truncated by the int casts, and a size below one pixel makes the Bitmap constructor
            // throw.
            double dblHeight = (dblWidth / srcImg.Width) * srcImg.Height;

            Bitmap tmpBmp = new Bitmap((int)dblWidth, (int)dblHeight);

            using (Graphics g = Graphics.FromImage(tmpBmp))
            {

                g.InterpolationMode = InterpolationMode.HighQualityBilinear;

                g.DrawImage(srcImg, new System.Drawing.Rectangle(0, 0, (int)dblWidth, (int)dblHeight));
            }

            return tmpBmp;

        }
    }


}
