/*
 * Prepares the SQL Server local setup package through the shared base, with the name "SQL Server"
 * and the suffix ".sqlserver".
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_PrepareLocalSqlServerSetupPackage : Due_AI_APrepareLocalSetupPackage
    {
        public Due_AI_PrepareLocalSqlServerSetupPackage(Due_AI_IContext context, string localPackagePath)
            : base(context, localPackagePath, "SQL Server", ".sqlserver")
        {
        }
    }
}
