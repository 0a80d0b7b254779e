namespace Due.ApplicationInstaller.Workflows
{
    /// <summary>
    /// Costanti di definizione del tipo di operazione effettuata su SqlServer.
    /// </summary>
    public enum SqlServerOperation
    {
        /// <summary>
        /// Installazione o aggiornamento di Sql Server sul pc.
        /// </summary>
        Install,
        /// <summary>
        /// Aggiornamento o sola verifica dei file installazione di Sql Server.
        /// </summary>
        Update
    }
}
