/*
 * Exception carrying the path and creation date of a package that was already downloaded, for the
 * handler to inspect.
 */
using System;

namespace Due.BootStrapper
{
    public class PackageAlreadyDownloadedException : ApplicationException
    {
        public string PackagePath { get; protected set; }
        public DateTime PackageCreationDate { get; protected set; }

        /// <summary>
        /// No message is passed to the base exception, so the details live only in these two
        /// properties.
        /// </summary>
        public PackageAlreadyDownloadedException(string packagePath, DateTime creationDate)
        {
            PackagePath = packagePath;
            PackageCreationDate = creationDate;
        }
    }
}
