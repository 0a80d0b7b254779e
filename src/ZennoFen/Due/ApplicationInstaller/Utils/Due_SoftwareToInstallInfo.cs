namespace ZennoFen.Due.ApplicationInstaller.Utils
{
    /// <summary>
    /// Class that wraps information about one product to install. 
    /// </summary>
    public class Due_SoftwareToInstallInfo
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        /// <value>The product id.</value>
        public int ProductId { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this software is a demo.
        /// </summary>
        /// <value><c>true</c> if demo; otherwise, <c>false</c>.</value>
        public bool Demo { get; set; }
    }
}
