namespace Due.ApplicationInstaller
{
    /// <summary>
    /// File di database vicino alla dimensione massima.
    /// </summary>
    public class OutOfSpaceDB
    {
        public string DatabaseName { get; set; }
        public string DbFileLogicalName { get; set; }
        public string DbFilePhysicalPath { get; set; }
        public double ActualSizeMB { get; set; }
        public double MaxRestrictedSizeMB { get; set; }
        public double SpaceLeftMB { get; set; }
    }
}
