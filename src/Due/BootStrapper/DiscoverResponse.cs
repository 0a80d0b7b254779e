/*
 * Carries an upgrade-available flag alongside downloadable software version details, both settable
 * after parameterless construction.
 */
namespace Due.BootStrapper
{
    public class DiscoverResponse
    {
        public bool IsAvailableUpgrade { get; set; }
        public ApplicationInfo.Due_SoftwareDownloadableVersionInfo due_SoftwareDownloadableVersionInfo { get; set; }

        public DiscoverResponse()
        { }
    }
}
