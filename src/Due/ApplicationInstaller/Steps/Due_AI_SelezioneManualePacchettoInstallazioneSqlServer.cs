/*
 * Manual package selection step for SQL Server, passing "SQL Server" as the label to the shared
 * base.
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SelezioneManualePacchettoInstallazioneSqlServer : Due_AI_ASelezioneManualePacchettoInstallazione
    {
        public Due_AI_SelezioneManualePacchettoInstallazioneSqlServer(Due_AI_IContext context)
            : base(context, "SQL Server")
        {
        }
    }
}
