/*
 * Describes a demo installer by product id, file name and byte size, either read from a file on
 * disk or supplied directly.
 */
using System;
using System.IO;

namespace Due.DemoManagement
{
    public class DemoInstallationPackage
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }

        public DemoInstallationPackage() { }
        public DemoInstallationPackage(int productId, string path)
        {
            // A missing file raises ArgumentException wrapping a FileNotFoundException before any
            // property is set.
            if (!File.Exists(path))
                throw new ArgumentException("File not found", new FileNotFoundException());

            ProductId = productId;
            Name = Path.GetFileName(path);
            Size = new FileInfo(path).Length;
        }
        public DemoInstallationPackage(int productId, string name, long size)
        {
            ProductId = productId;
            Name = name;
            Size = size;
        }
    }
}
