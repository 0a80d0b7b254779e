using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Trace;
using FenreTix.Classes.Utils;
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// Backup container
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_BackupContainer : MITEBEX_Container<object>, MITEBEX_IBackupContainer, MITEBEX_ITrackingHandler
    {
        /// <summary>
        /// Descriptor
        /// </summary>
        public MITEBEX_IBackupDescriptor Descriptor { get; set; }

        /// <summary>
        /// Aggancio ad un backup
        /// </summary>
        /// <param name="backupKey">Codice di backup</param>
        /// <param name="dt">Data di salvataggio</param>
        /// <param name="size">Dimensione del backup</param>
        /// <param name="ds">DataSource</param>
        public MITEBEX_BackupContainer(MITEBEX_IBackupCode backupKey, DateTime dt, long size, MITEBEX_IDAL ds)
        {
            // The descriptor is built before the data is loaded, so Descriptor is already set if
            // LoadBackupData throws.
            this.Descriptor = new MITEBEX_BackupDescriptor(backupKey, dt, size, ds);
            // Loads the payload eagerly from the given source; a null ds fails here after the
            // descriptor already holds it.
            this.SetObject(ds.LoadBackupData(backupKey));
        }

        /// <summary>
        /// Construttore di backup file
        /// </summary>
        /// <param name="backupKey">Key</param>
        /// <param name="dt">Data</param>
        /// <param name="size">Dimensione</param>
        /// <param name="ds">DataSource</param>
        /// <param name="ogg">Da serializzare</param>
        public MITEBEX_BackupContainer(MITEBEX_IBackupCode backupKey, DateTime dt, long size, MITEBEX_IDAL ds, object ogg) : base(ogg)
        {
            // The object is supplied by the caller, so nothing is read from ds here and ds may be
            // used only by the descriptor.
            this.Descriptor = new MITEBEX_BackupDescriptor(backupKey, dt, size, ds);
        }

        /// <summary>
        /// Construttore di backup file
        /// </summary>
        public MITEBEX_BackupContainer(MITEBEX_IBackupDescriptor descriptor, object ogg)
            : base(ogg)
        {
            // The base constructor has already stored ogg when this check runs; a null descriptor
            // still aborts construction.
            if (descriptor == null)
            {
                throw new MITEBEX_ArgumentNullException(1006, "descriptor", "Unable to create a new backup container without a valid backup descriptor");
            }
            this.Descriptor = descriptor;
        }

        /// <summary>
        /// Construttore di backup file
        /// </summary>
        /// <param name="descriptor">Key</param>
        public MITEBEX_BackupContainer(MITEBEX_IBackupDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new MITEBEX_ArgumentNullException(1007, "descriptor", "Unable to create a new backup container without a valid backup descriptor");
            }
            this.Descriptor = descriptor;
            // Only this constructor needs the source, because it loads the payload through the
            // descriptor rather than receiving it.
            MITEBEX_IDAL ds = descriptor.Source;
            if (ds == null)
            {
                throw new MITEBEX_Exception(1008, "Unable to create a new backup container without a valid datasource inside the given backup descriptor");
            }
            // The descriptor's Code is the key passed to the source, so Code and Source must
            // describe the same backup.
            this.SetObject(ds.LoadBackupData(descriptor.Code));
        }
    }
    /// <summary>
    /// Backup descriptor
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_BackupDescriptor : MITEBEX_IBackupDescriptor
    {
        /// <summary>
        /// DataSource
        /// </summary>
        public MITEBEX_IDAL Source { get; set; }

        /// <summary>
        /// Data di backup
        /// </summary>
        [DesignPatterns.Adapter.MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        public DateTime LastSaveDate
        {
            get;
            set;
        }

        /// <summary>
        /// Dimensione in bytes del file
        /// </summary>
        [DesignPatterns.Adapter.MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        public long Size
        {
            get;
            // Size is fixed at construction; only LastSaveDate, Code and Source can be changed
            // afterwards.
            private set;
        }

        /// <summary>
        /// Chiave di backup
        /// </summary>
        [DesignPatterns.Adapter.MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.PrimaryKey)]
        public MITEBEX_IBackupCode Code { get; set; }

        /// <summary>
        /// Contenitore di backup file
        /// </summary>
        /// <param name="backupKey">Key del backup</param>
        /// <param name="dt">Data di backup</param>
        /// <param name="size">Dimensione in bytes</param>
        /// <param name="ds">DataSource</param>
        public MITEBEX_BackupDescriptor(MITEBEX_IBackupCode backupKey, DateTime dt, long size, MITEBEX_IDAL ds)
        {
            this.Code = backupKey;
            this.Size = size;
            this.LastSaveDate = dt;
            this.Source = ds;
        }
    }
}
