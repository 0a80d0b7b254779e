using System;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// La classe di utilità generica per i byte
    /// </summary>
    [ComVisible(true)]
    public static class Due_ByteUtils {
        /// <summary>
        /// Converte un array di int in byte 
        /// </summary>
        /// <param name="src">sorgente int</param>
        /// <returns>l'array di byte</returns>
        public static byte[] ToBytes(int[] src) {
            if(src == null) { throw new ArgumentNullException("src"); }
            byte[] result = new byte[src.Length];

            for(int i = 0; i < src.Length; i++) {
                // In an unchecked context only the low 8 bits are kept. 256 becomes 0 and -1
                // becomes 255.
                result[i] = (byte)src[i];
            }
            return result;
        }
    }
}
