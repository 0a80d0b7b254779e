/*
 * The data of an error report. ReportErrorAsync copies it property by property into the web
 * service types, including the instance and the documents.
 */
namespace Due.Errors
{
    public class Due_ErrorReport
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorStackTrace { get; set; }
        public string Log { get; set; }
        public Due.ApplicationInfo.Due_SoftwareInstanceInfo Instance { get; set; }
        public Due_ErrorDocument[] Documents { get; set; }
    }
}
