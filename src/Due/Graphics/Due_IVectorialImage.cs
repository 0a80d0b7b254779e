using System.Drawing;
using System.Runtime.InteropServices;

namespace Due.Graphics
{
    /// <summary>
    /// Definisce le caratteristiche dell'oggetto immagine vettoriale utilizzato per il rendering delle figure del plant
    /// </summary>
    [ComVisible(true)]
    public interface Due_IVectorialImage
    {
        /// <summary>
        /// La descrizione grafica vera e propria 
        /// </summary>
        Bitmap Bmp { get; }

        /// <summary>
        /// I pixel descrittori del contorno dell'immagine
        /// </summary>
        Point[] Pixels { get; }

        /// <summary>
        /// Converte l'immagine in byte array per poterla memorizzare come blob nel database di configurazione
        /// </summary>
        /// <returns>l'immagine in un array di byte</returns>
        byte[] ToBytesDescriptor();
    }
}
