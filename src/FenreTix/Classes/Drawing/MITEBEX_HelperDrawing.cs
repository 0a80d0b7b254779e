using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Represents a collection of drawing interface helpers
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_HelperDrawing
    {
        /// <summary>
        /// It resamples an image to fit in the current screen size
        /// </summary>        
        public static Image ResampleImageToFitToScreenSize(Image sourceImg, Color backColor)
        {
            // Uses only the primary screen's full bounds, and the result is a Bitmap.
            if (sourceImg == null) return null;

            // Recover current screen size
            Size newSize = new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);

            // Resample image
            return ResampleImageToFitToNewSize(sourceImg, backColor, newSize);
        }


        /// <summary>
        /// It resamples an image to fit in a new size
        /// </summary>        
        public static Bitmap ResampleImageToFitToNewSize(Image sourceImg, Color backColor, Size newSize)
        {
            // The result is always a new image that the caller owns and must dispose.
            if (sourceImg == null) return null;

            // No resampling
            if (newSize.Width == 0 || newSize.Height == 0
                || (newSize.Width == sourceImg.Width && newSize.Height == sourceImg.Height))
                return sourceImg.Clone() as Bitmap;

            // Calculate how to fit the source image
            var sizeAdapted = FitTargetInSource(sourceImg.Size, newSize);

            // Generate an empty bitmap thumb
            var thumb = new Bitmap(newSize.Width, newSize.Height);
            // This Graphics object is disposed once drawing is done.
            var thumbGrp = Graphics.FromImage(thumb);

            // Prepare the background brush
            var bckBrush = new SolidBrush(backColor);

            // Fill the background brush
            thumbGrp.FillRectangle(bckBrush, 0, 0, thumb.Width, thumb.Height);
            bckBrush.Dispose();

            //  Setting Graphic quality
            thumbGrp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Draw image
            thumbGrp.DrawImage(sourceImg, System.Math.Abs(newSize.Width - sizeAdapted.Width) / 2, System.Math.Abs(newSize.Height - sizeAdapted.Height) / 2,
                sizeAdapted.Width, sizeAdapted.Height);
            thumbGrp.Dispose();

            // The fitted image is centred, and the remaining border is filled with backColor.
            return thumb;
        }


        /// <summary>
        /// Resizes a source size in a target size
        /// </summary>        
        public static Size FitTargetInSource(Size source, Size target)
        {
            Size returningSize = new Size();

            // Fits the source inside the target keeping its aspect ratio. A 400x200 source into
            // 100x100 gives 100x50.
            if (((float)source.Height / target.Height) <= ((float)source.Width / target.Width))
            {
                returningSize.Width = target.Width;
                returningSize.Height = (int)((float)target.Width / source.Width * source.Height);
            }
            else
            {
                returningSize.Width = (int)((float)target.Height / source.Height * source.Width);
                returningSize.Height = target.Height;
            }

            return returningSize;
        }


        /// <summary>
        /// Converts an image into byte array
        /// </summary>        
        public static byte[] ToBytes(Image img, ImageFormat imageFormat)
        {
            // The image is always re-encoded in the given format.
            using (var stream = new MemoryStream())
            {
                img.Save(stream, imageFormat);
                return stream.ToArray();
            }
        }
    }
}
