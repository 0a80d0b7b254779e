namespace Due_Utils.Due.Environment
{
    /// <summary>
    /// Informazioni sull'ambiente Windows corrente
    /// </summary>
    public static class Due_EnvironmentInfos
    {
        /// <summary>
        /// Architettura del sistema operativo: "x64" oppure "x86"
        /// </summary>
        public static string GetWindowsPlatform()
        {
            return System.Environment.Is64BitOperatingSystem ? "x64" : "x86";
        }
    }
}
