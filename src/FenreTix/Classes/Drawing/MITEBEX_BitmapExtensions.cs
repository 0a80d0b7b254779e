using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;

namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Some extensions for Bitmaps
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_BitmapExtensions
    {
        #region "JPEG"

        /// <summary>
        /// Quality is passed as an int. The Quality parameter is usually given as a long, as the
        /// PNG helper below does.
        /// </summary>
        private static EncoderParameters GetJPEGEncodeParameters(int quality)
        {
            // Encoder parameter for image quality
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            // Quality is expected in 0 to 100.
            myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            return myEncoderParameters;
        }

        /// <summary>
        /// Encodes the JPEG saving parameters
        /// </summary>    
        private static EncoderParameters GetJPEG100EncodeParameters() { return GetJPEGEncodeParameters(100); }


        /// <summary>
        /// Saves as JPG with the maximum quality level
        /// </summary>        
        public static void SaveJPG100(Bitmap bmp, String filename)
        {
            // Encoder parameter for image quality
            var myEncoderParameters = GetJPEG100EncodeParameters();
            // GetEncoder may return null, and then Save cannot pick an encoder.
            bmp.Save(filename, GetEncoder(ImageFormat.Jpeg), myEncoderParameters);
        }


        /// <summary>
        /// Saves as JPG with the maximum quality level
        /// </summary>        
        public static void SaveJPG100(Bitmap bmp, Stream stream)
        {
            // Encoder parameter for image quality
            var myEncoderParameters = GetJPEG100EncodeParameters();
            bmp.Save(stream, GetEncoder(ImageFormat.Jpeg), myEncoderParameters);
        }


        /// <summary>
        /// Saves as JPG specifying the quality level
        /// </summary>   
        /// <param name="quality">number from 0 to 100</param>
        public static void SaveJPG(Bitmap bmp, Stream stream, int quality)
        {
            // Encoder parameter for image quality
            var myEncoderParameters = GetJPEGEncodeParameters(quality);
            bmp.Save(stream, GetEncoder(ImageFormat.Jpeg), myEncoderParameters);
        }

        #endregion


        #region "PNG"

        /// <summary>
        /// Saves as PNG100 specifying the quality level
        /// </summary>        
        public static void SavePNG(Bitmap bmp, String filename)
        {
            // Encoder parameter for image quality
            var myEncoderParameters = GetPNGEncodeParameters();
            bmp.Save(filename, GetEncoder(ImageFormat.Png), myEncoderParameters);
        }


        /// <summary>
        /// Saves as PNG100 specifying the quality level
        /// </summary>        
        public static void SavePNG(Bitmap bmp, Stream stream)
        {
            // Encoder parameter for image quality
            var myEncoderParameters = GetPNGEncodeParameters();
            bmp.Save(stream, GetEncoder(ImageFormat.Png), myEncoderParameters);
        }


        /// <summary>
        /// Encodes the PNG saving parameters
        /// </summary> 
        private static EncoderParameters GetPNGEncodeParameters()
        {
            // Encoder parameter for image quality
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            // PNG is lossless, so this quality value likely has no effect on the output.
            myEncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, 100L);

            return myEncoderParameters;
        }

        #endregion


        /// <summary>
        /// Returns the image codec with the given image format
        /// </summary>        
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Get image codecs for all image formats
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            // Find the correct image codec
            for (int i = 0; i < codecs.Length; ++i)
                if (codecs[i].FormatID == format.Guid)
                    return codecs[i];

            // Codecs come from the decoder list and are matched by format GUID; null when none
            // matches.
            return null;
        }
    }
}
