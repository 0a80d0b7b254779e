using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Web.UI;

namespace Due.Utils {
    /// <summary>
    /// Utilità varie
    /// </summary>
    [ComVisible(true)]
    public static class Due_2DGraphicsUtils {
        /// <summary>
        /// Metodo che dato il numero di pixel, le coordinate X e Y restituisce i punti corrispondenti
        /// </summary>
        /// <param name="coordinatesCount">Numero di pixel</param>
        /// <param name="xCoordinates">coordinate X</param>
        /// <param name="yCoordinates">coordinate Y</param>
        /// <returns>l'array dei punti</returns>
        public static Point[] GetCoordinates(int coordinatesCount, int[]xCoordinates,int[]yCoordinates) {
            if(xCoordinates == null) {
                throw new ArgumentNullException("xCoordinates", "Cannot get coordinates from a null X data array");
            }
            if(yCoordinates == null) {
                throw new ArgumentNullException("yCoordinates", "Cannot get coordinates from a null Y data array");
            }
            // coordinatesCount must not exceed either array's length, or indexing throws
            // IndexOutOfRangeException. Extra array items are ignored.
            Point [] points = new Point[coordinatesCount];
            for(int i=0;i<coordinatesCount;i++) {
                // Point is a struct, so the array element is updated in place.
                points[i].X = xCoordinates[i];
                points[i].Y = yCoordinates[i];
            }
            return points;
        }
        
        /// <summary>
        /// Metodo che dato il numero di pixel da disegnare, le coordinate X e Y e un bitmap disegna sul bitmap path e style del disegno
        /// </summary>
        /// <param name="pixelCount">Numero di pixel</param>
        /// <param name="xCoordinates">coordinate X</param>
        /// <param name="yCoordinates">coordinate Y</param>
        /// <param name="bmp">bitmap dove scrivere</param>
        /// <param name="color">Colore del pixel</param>
        public static void DrawPixels(int pixelCount, int[]xCoordinates,int[]yCoordinates,Bitmap bmp,Color color){
            if(xCoordinates == null) {
                throw new ArgumentNullException("xCoordinates", "Cannot draw pixels from a null X data array");
            }
            if(yCoordinates == null) {
                throw new ArgumentNullException("yCoordinates", "Cannot draw pixels from a null Y data array");
            }
            if(bmp == null) {
                throw new ArgumentNullException("bitmap", "Cannot draw pixels on a null bitmap");
            }
            for(int i=0;i<pixelCount;i++){
                int x = xCoordinates[i];
                int y = yCoordinates[i];
                // SetPixel throws when x or y lies outside the bitmap, including negative values.
                bmp.SetPixel(x,y,color);
            }
        }
        
        /// <summary>
        /// Metodo che dato il numero di pixel da disegnare, le coordinate X e Y disegna un bitmap
        /// </summary>
        /// <param name="pixelCount">Numero di pixel</param>
        /// <param name="xCoordinates">coordinate X</param>
        /// <param name="yCoordinates">coordinate Y</param>
        /// <param name="color">Colore del pixel</param>
        /// <returns>il bitmap prodotto</returns>
        public static Bitmap DrawPixels(int pixelCount, int[]xCoordinates,int[]yCoordinates,Color color){
            if(xCoordinates == null) {
                throw new ArgumentNullException("xCoordinates", "Cannot draw pixels from a null X data array");
            }
            if(yCoordinates == null) {
                throw new ArgumentNullException("yCoordinates", "Cannot draw pixels from a null Y data array");
            }
            
            // The size fits the largest coordinates. Points (3,1) and (0,5) give 4x6.
            Size size = GetImageSize(pixelCount, xCoordinates, yCoordinates);
            // A pixelCount of zero gives a 0x0 size, which the Bitmap constructor rejects.
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            // Reuses the drawing overload on the new bitmap. The caller owns and disposes the
            // returned bitmap.
            DrawPixels(pixelCount, xCoordinates, yCoordinates, bmp, color);
            return bmp;
        }
        
        /// <summary>
        /// Metodo che dato un Bitmap, e le coordinate dell'ancorraggio, larghezza e altezza effettua il crop 
        /// dell'immagine.
        /// </summary>
        /// <param name="bitmap">Bitmap di origine</param>
        /// <param name="cropX">coordinata X da dove iniziare il crop</param>
        /// <param name="cropY">coordinata Y da dove iniziare il crop</param>
        /// <param name="cropWidth">larghezza</param>
        /// <param name="cropHeight">altezza</param>
        /// <returns>un bitmap in cui effettuato il crop in base ai parametri passati</returns>
        public static Bitmap Crop(Bitmap bitmap,int cropX,int cropY,int cropWidth,int cropHeight){
            if(bitmap == null) {
                throw new ArgumentNullException("bitmap", "Cannot crop a null bitmap");
            }
            Rectangle rec = new Rectangle(cropX,cropY,cropWidth,cropHeight);
            // The rectangle must lie inside the bitmap, or Clone throws. The copy keeps the source
            // pixel format.
            return bitmap.Clone(rec,bitmap.PixelFormat);
        }

        /// <summary>
        /// Metodo che dato un Bitmap, e il colore del "background", effettua il crop automatico 
        /// dell'immagine lasciando fuori il background "bianco".
        /// </summary>
        /// <param name="bitmap">Bitmap</param>
        /// <param name="backGroundColor">Colore del background</param>
        /// <returns>Un Bitmap con il crop del background</returns>
        public static Bitmap CropToVisibleContent(Bitmap bitmap,Color backGroundColor){
            if(bitmap == null) {
                throw new ArgumentNullException("bitmap", "Cannot crop to visible content using a null bitmap");
            }

            // Minimums start high and maximums start at zero, so the first content pixel sets all
            // four bounds.
            int minWidth = int.MaxValue;
            int minHeight = int.MaxValue;
            int maxWidth = 0;
            int maxHeight = 0;
            
            bool hasContent = false;
            // X = colonna
            // Y = riga
            for(int x = 0;x<bitmap.Width;x++){
                for(int y=0;y<bitmap.Height;y++){
                    // Color equality compares the stored name state as well as ARGB. Pixels from
                    // GetPixel are ARGB colors, so the background should be given as an ARGB color
                    // (for example Color.FromArgb(255,255,255)), not a named one.
                    if(bitmap.GetPixel(x,y) != backGroundColor){
                        hasContent = true;
                        if(minWidth > x){ minWidth = x; }
                        if(minHeight > y){ minHeight = y; }
                        if(maxWidth < x){ maxWidth = x; }
                        if(maxHeight < y){ maxHeight = y; }
                    }
                }
            }
            // Solo background, null
            if(!hasContent){ return null; }
            // The bounds are inclusive, hence the +1. Content from x=2 to x=5 gives width 4. The
            // result is null when every pixel matches the background, so callers must check for
            // it.
            return Crop(bitmap,minWidth,minHeight,maxWidth - minWidth + 1 , maxHeight - minHeight + 1);
        }

        /// <summary>
        /// Restituisce il SIZE dell'immagine
        /// </summary>
        /// <param name="pixelCount">Numero di punti</param>
        /// <param name="xCoordinates">X di tutti i punti</param>
        /// <param name="yCoordinates">Y di tutti i punti</param>
        public static Size GetImageSize(int pixelCount, int[]xCoordinates,int[]yCoordinates){
            if(xCoordinates == null) {
                throw new ArgumentNullException("xCoordinates", "Cannot get the image size from a null X data array");
            }
            if(yCoordinates == null) {
                throw new ArgumentNullException("yCoordinates", "Cannotget the image size from a null Y data array");
            }
            
            Size size = new Size(0,0);
            
            for(int i=0;i<pixelCount;i++){
                int x = xCoordinates[i];
                int y = yCoordinates[i];

                // Each dimension is the largest coordinate plus one. Negative coordinates never
                // enlarge the size.
                if(x >= size.Width){
                    size.Width = x+1;
                }
                if(y >= size.Height){
                    size.Height = y+1;
                }
            }
            
            return size;
        }

        /// <summary>
        /// Restituisce la dimensione dell'immagine propozionata al rettangolo. 
        /// La proporzione è mantenuta con la dimensione più rappresentativa
        /// </summary>
        /// <param name="image">La dimensione dell'immagine</param>
        /// <param name="boundingBox">Il rettangolo</param>
        /// <returns>La dimensione dell'immagine propozionata al rettangolo</returns>
        public static Size ExpandToBound(Size image, Size boundingBox) {
            double ratioWidth = 0d;
            double ratioHeight = 0d;
            // A zero dimension leaves its ratio at 0, so Math.Min returns 0 and the result is 0x0.
            if(image.Width != 0) {
                ratioWidth = ((double)boundingBox.Width) / image.Width;
            }
            if(image.Height != 0) {
                ratioHeight = ((double)boundingBox.Height) / image.Height;
            }
            // The smaller ratio keeps the image inside the box. 200x100 into 400x400 gives ratios
            // 2 and 4, so 400x200. A larger image is scaled down the same way, and the result is
            // truncated to whole pixels.
            double ratio = Math.Min(ratioWidth, ratioHeight);
            return new Size((int)(image.Width * ratio), (int)(image.Height * ratio));
        }

        /// <summary>
        /// Ridimensiona il bitmap dato
        /// </summary>
        /// <param name="b">bitmap da ridimensionare</param>
        /// <param name="nWidth">Nuova larghezza</param>
        /// <param name="nHeight">Nuova altenzza</param>
        /// <returns>bitmap ridimensionato</returns>
        public static Bitmap Resize(Bitmap b, int nWidth, int nHeight) {
            // Stretches to exactly nWidth x nHeight without keeping proportions. ExpandToBound
            // gives a proportional size. The source is left untouched, and the caller owns the new
            // bitmap.
            Bitmap bitmap = new Bitmap(nWidth, nHeight);
            using(System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bitmap)) {
                gr.DrawImage(b, 0, 0, nWidth, nHeight);
            }
            return bitmap;
        }
    }
}
