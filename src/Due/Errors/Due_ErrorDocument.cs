/*
 * A named document with content, attached to an error report.
 */
namespace Due.Errors
{
    public class Due_ErrorDocument
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public string Description { get; set; }
    }
}
