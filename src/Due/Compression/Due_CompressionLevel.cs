namespace Due.Compression
{
    /// <summary>
    /// Livelli di compressione (0 nessuna compressione, 9 massima)
    /// </summary>
    public static class Due_CompressionLevel
    {
        public const int High = 9;
    }
}
