/*
 * Holds the settings that the data commands read: four T-SQL scripts and two integer timeouts,
 * each user-scoped with a built-in default. Callers reach them through the shared Default
 * instance. Due_CreateNewDatabaseIfNeededCommand, for example, reads
 * CreateDatabaseIfNotExistsScript, binds @DatabaseName and runs the script against master. The
 * scripts expect their variables to arrive as command parameters: @fileNamePattern, @path and
 * @fileDate for the backup, @BackupPath and @NewDBName for the restores, and also @DestinationPath
 * for the restore with move. Wherever a script splices names into dynamic SQL, it doubles ] inside
 * brackets and ' inside string literals.
 */
namespace Due.Data.Properties {
    
    
    /// <summary>
    /// Settings store built on ApplicationSettingsBase. Each property reads and writes its value
    /// through the base indexer, keyed by the property's own name, so that string key must match
    /// the name the setting is stored under.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once when the type is initialised and wrapped by Synchronized, so concurrent
        /// callers share one thread-safe settings object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the shared instance, so a value changed through it is seen by every caller that
        /// uses Default.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"DECLARE @retTbl TABLE (DB_NAME nvarchar(500), BACKUP_FILE_NAME nvarchar(max))
 
DECLARE db_cursor CURSOR FOR  
	SELECT name
	FROM master.dbo.sysdatabases
	WHERE name LIKE @fileNamePattern
	  AND name NOT IN ('master','model','msdb','tempdb')
	  AND name NOT LIKE '%_SIMULAZIONE_AGGIORNAMENTO'
	  AND name NOT LIKE 'DD_DEMO_%'

DECLARE @name VARCHAR(500) -- database name

OPEN db_cursor
FETCH NEXT FROM db_cursor INTO @name
 
WHILE @@FETCH_STATUS = 0 BEGIN
    DECLARE @fileName NVARCHAR(max) -- filename for backup
    SET @fileName = @path + @name
    
    IF (@fileDate is not null and @fileDate <>'') BEGIN
		SET @fileName = @fileName + '_' + @fileDate
    END
    
    SET @fileName = @fileName + '.BAK'
    
    PRINT @fileName
	
    DECLARE @backupStatement NVARCHAR(MAX)
    SET @backupStatement = 'BACKUP DATABASE [' + REPLACE(@name, ']', ']]') + '] TO DISK = ''' + REPLACE(@fileName, '''', '''''') + ''' WITH INIT;'
    
    EXEC(@backupStatement)
	
	INSERT INTO @retTbl (DB_NAME, BACKUP_FILE_NAME) VALUES (@name, @fileName)
	
    FETCH NEXT FROM db_cursor INTO @name
END

CLOSE db_cursor
DEALLOCATE db_cursor

SELECT * FROM @retTbl")]
        public string BackupDatabasesScript {
            // The script ends by selecting DB_NAME and BACKUP_FILE_NAME for each database it
            // backed up, the same pair of values Due_DbBackupInfo holds. When no database matches,
            // the result set is empty.
            get {
                return ((string)(this["BackupDatabasesScript"]));
            }
            // Assigning a script changes it for this instance only, because
            // ApplicationSettingsBase persists user-scoped values only when Save is called.
            set {
                this["BackupDatabasesScript"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"DECLARE @LogicalNameData varchar(max)
DECLARE @LogicalNameLog varchar(max)
DECLARE @PhysicalNameData NVARCHAR(MAX)
DECLARE @PhysicalNameLog NVARCHAR(MAX)

declare @NewPhysicalNameData nvarchar(MAX)
declare @NewPhysicalNameLog nvarchar(MAX)

DECLARE @server_version NVARCHAR(MAX)
SELECT @server_version = CONVERT(VARCHAR, SERVERPROPERTY('productversion'))

IF LEFT(@server_version, 2) = '10' BEGIN

	DECLARE @Table2008 TABLE (LogicalName varchar(max),[PhysicalName] varchar(max), [Type] varchar, [FileGroupName] varchar(128), [Size] varchar(128), 
				[MaxSize] varchar(128), [FileId]varchar(128), [CreateLSN]varchar(128), [DropLSN]varchar(128), [UniqueId]varchar(128), [ReadOnlyLSN]varchar(128), [ReadWriteLSN]varchar(128), 
				[BackupSizeInBytes]varchar(128), [SourceBlockSize]varchar(128), [FileGroupId]varchar(128), [LogGroupGUID]varchar(128), [DifferentialBaseLSN]varchar(128), [DifferentialBaseGUID]varchar(128), [IsReadOnly]varchar(128), [IsPresent]varchar(128), [TDEThumbprint]varchar(128)
	)

	DECLARE @fileListStatement2008 NVARCHAR(MAX)
	SET @fileListStatement2008 = 'RESTORE FILELISTONLY FROM DISK=''' + REPLACE(@BackupPath, '''', '''''') + ''''

	INSERT INTO @Table2008
	EXEC(@fileListStatement2008)

	--SELECT * FROM @Table2008

	SET @LogicalNameData = (SELECT LogicalName FROM @Table2008 WHERE Type = 'D')
	SET @LogicalNameLog = (SELECT LogicalName FROM @Table2008 WHERE Type = 'L')
	SET @PhysicalNameData = (SELECT PhysicalName FROM @Table2008 WHERE Type = 'D')
	SET @PhysicalNameLog = (SELECT PhysicalName FROM @Table2008 WHERE Type = 'L')

	IF (@PhysicalNameData NOT LIKE '%.mdf') BEGIN
		SET @PhysicalNameData = @PhysicalNameData + '.mdf'
	END

	IF (@PhysicalNameLog NOT LIKE '%.ldf') BEGIN
		SET @PhysicalNameLog = @PhysicalNameLog + '.ldf'
	END
	
	set @NewPhysicalNameData = replace(@PhysicalNameData, '.mdf', '___' + @NewDBName + '.mdf')
	set @NewPhysicalNameLog = replace(@PhysicalNameLog, '.ldf', '___' + @NewDBName + '.ldf')

	RESTORE DATABASE @NewDBName 
	FROM DISK = @BackupPath
	WITH MOVE @LogicalNameData TO @NewPhysicalNameData, 
		 MOVE @LogicalNameLog TO @NewPhysicalNameLog,  
		 REPLACE,
		 STATS = 10

	SELECT  @NewPhysicalNameData, @NewPhysicalNameLog

END
ELSE BEGIN

	IF CHARINDEX('\', @BackupPath) <= 0 BEGIN
		DECLARE @lastBackupPath VARCHAR(MAX)
		SET @lastBackupPath = NULL

		SELECT TOP 1 @lastBackupPath = physical_device_name
		FROM msdb.dbo.backupset AS a
		INNER JOIN msdb.dbo.backupmediafamily AS b
				ON a.media_set_id = b.media_set_id
		ORDER BY a.backup_finish_date DESC

		IF CHARINDEX('\', @lastBackupPath) > 0 BEGIN
			SET @lastBackupPath = LEFT(@lastBackupPath, LEN(@lastBackupPath) - CHARINDEX('\', REVERSE(@lastBackupPath)))
		END

		SET @BackupPath = @lastBackupPath + '\' + @BackupPath
	END

	DECLARE @Table2005 TABLE (LogicalName varchar(max),[PhysicalName] varchar(max), [Type] varchar, [FileGroupName] varchar(128), [Size] varchar(128),
	[MaxSize] varchar(128), [FileId]varchar(128), [CreateLSN]varchar(128), [DropLSN]varchar(128), [UniqueId]varchar(128), [ReadOnlyLSN]varchar(128), [ReadWriteLSN]varchar(128),
	[BackupSizeInBytes]varchar(128), [SourceBlockSize]varchar(128), [FileGroupId]varchar(128), [LogGroupGUID]varchar(128), [DifferentialBaseLSN]varchar(128), [DifferentialBaseGUID]varchar(128), [IsReadOnly]varchar(128), [IsPresent]varchar(128) )

	DECLARE @restoreFileListOnlyStatement NVARCHAR(MAX)
	SET @restoreFileListOnlyStatement = 'RESTORE FILELISTONLY FROM DISK=''{{ BACKUP_FILE_PATH }}'''

	SET @restoreFileListOnlyStatement = REPLACE(@restoreFileListOnlyStatement, '{{ BACKUP_FILE_PATH }}', REPLACE(@BackupPath, '''', ''''''))

	INSERT INTO @Table2005
	EXEC(@restoreFileListOnlyStatement)

	SET @LogicalNameData = (SELECT LogicalName FROM @Table2005 WHERE Type = 'D')
	SET @LogicalNameLog = (SELECT LogicalName FROM @Table2005 WHERE Type = 'L')
	SET @PhysicalNameData = (SELECT PhysicalName FROM @Table2005 WHERE Type = 'D')
	SET @PhysicalNameLog = (SELECT PhysicalName FROM @Table2005 WHERE Type = 'L')

	IF (@PhysicalNameData NOT LIKE '%.mdf') BEGIN
		SET @PhysicalNameData = @PhysicalNameData + '.mdf'
	END

	IF (@PhysicalNameLog NOT LIKE '%.ldf') BEGIN
		SET @PhysicalNameLog = @PhysicalNameLog + '.ldf'
	END

	set @NewPhysicalNameData = replace(@PhysicalNameData, '.mdf', '___' + @NewDBName + '.mdf')
	set @NewPhysicalNameLog = replace(@PhysicalNameLog, '.ldf', '___' + @NewDBName + '.ldf')


	DECLARE @restoreStatement NVARCHAR(MAX)
	SET @restoreStatement = ''

	SET @restoreStatement = @restoreStatement + 'RESTORE DATABASE [{{ NEW_DATABASE_NAME }}]' + CHAR(13)
	SET @restoreStatement = @restoreStatement + 'FROM DISK = ''{{ BACKUP_FILE_PATH }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + 'WITH MOVE ''{{ OLD_LOGICAL_DATA_NAME }}'' TO ''{{ NEW_PHYSICAL_DATA_NAME }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '	 ,MOVE ''{{ OLD_LOGICAL_LOG_NAME }}'' TO ''{{ NEW_PHYSICAL_LOG_NAME }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '    ,REPLACE' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '    ,STATS = 10' + CHAR(13) + CHAR(13)

	SET @restoreStatement = @restoreStatement + 'SELECT  ''{{ NEW_PHYSICAL_DATA_NAME }}'', ''{{ NEW_PHYSICAL_LOG_NAME }}'''

	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_DATABASE_NAME }}', REPLACE(@NewDBName, ']', ']]'))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ BACKUP_FILE_PATH }}', REPLACE(@BackupPath, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ OLD_LOGICAL_DATA_NAME }}', REPLACE(@LogicalNameData, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_PHYSICAL_DATA_NAME }}', REPLACE(@NewPhysicalNameData, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ OLD_LOGICAL_LOG_NAME }}', REPLACE(@LogicalNameLog, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_PHYSICAL_LOG_NAME }}', REPLACE(@NewPhysicalNameLog, '''', ''''''))

	EXEC(@restoreStatement)

END")]
        public string RestoreDatabaseScript {
            // In the branch for versions other than '10', a @BackupPath without a backslash is
            // prefixed with the folder of the most recently finished backup recorded in msdb. For
            // example, with last device 'D:\bk\Sales.BAK' (length 15, backslash tenth from the
            // end), LEFT keeps 'D:\bk', so 'Other.BAK' becomes 'D:\bk\Other.BAK'.
            get {
                // After .mdf or .ldf is appended where missing, the new physical files keep their
                // original names with '___' + @NewDBName inserted before the extension. So
                // 'C:\data\Sales.mdf' restored as 'Copy' becomes 'C:\data\Sales___Copy.mdf'.
                // REPLACE overwrites an existing database of that name, STATS = 10 reports
                // progress in ten-percent steps, and a final SELECT returns the two new file
                // paths.
                return ((string)(this["RestoreDatabaseScript"]));
            }
            set {
                this["RestoreDatabaseScript"] = value;
            }
        }
        
        /// <summary>
        /// Backup timeout, an int that defaults to 900 when the user has no stored value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public int BackupTimeout {
            get {
                return ((int)(this["BackupTimeout"]));
            }
            set {
                this["BackupTimeout"] = value;
            }
        }
        
        /// <summary>
        /// Restore timeout, with the same default of 900 as the backup timeout, read the same way
        /// through the base indexer.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public int RestoreTimeout {
            get {
                return ((int)(this["RestoreTimeout"]));
            }
            set {
                this["RestoreTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"IF NOT EXISTS (SELECT * FROM sys.databases WHERE name = @DatabaseName) BEGIN
	DECLARE @query NVARCHAR(MAX)
	SET @query = 'CREATE DATABASE [' + REPLACE(@DatabaseName, ']', ']]') + ']'

	EXEC(@query)
END")]
        public string CreateDatabaseIfNotExistsScript {
            // The command executes the returned text as is and binds only @DatabaseName, so a
            // changed user value must not depend on any other parameter.
            get {
                return ((string)(this["CreateDatabaseIfNotExistsScript"]));
            }
            set {
                this["CreateDatabaseIfNotExistsScript"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"DECLARE @LogicalNameData varchar(max)
DECLARE @LogicalNameLog varchar(max)
DECLARE @PhysicalNameData NVARCHAR(MAX)
DECLARE @PhysicalNameLog NVARCHAR(MAX)

declare @NewPhysicalNameData nvarchar(MAX)
declare @NewPhysicalNameLog nvarchar(MAX)

DECLARE @@server_version NVARCHAR(MAX)
SELECT @@server_version = CONVERT(VARCHAR, SERVERPROPERTY('productversion'))

IF LEFT(@@server_version, 2) = '10' BEGIN

	DECLARE @Table2008 TABLE (LogicalName varchar(max),[PhysicalName] varchar(max), [Type] varchar, [FileGroupName] varchar(128), [Size] varchar(128), 
				[MaxSize] varchar(128), [FileId]varchar(128), [CreateLSN]varchar(128), [DropLSN]varchar(128), [UniqueId]varchar(128), [ReadOnlyLSN]varchar(128), [ReadWriteLSN]varchar(128), 
				[BackupSizeInBytes]varchar(128), [SourceBlockSize]varchar(128), [FileGroupId]varchar(128), [LogGroupGUID]varchar(128), [DifferentialBaseLSN]varchar(128), [DifferentialBaseGUID]varchar(128), [IsReadOnly]varchar(128), [IsPresent]varchar(128), [TDEThumbprint]varchar(128)
	)

	DECLARE @fileListStatement2008 NVARCHAR(MAX)
	SET @fileListStatement2008 = 'RESTORE FILELISTONLY FROM DISK=''' + REPLACE(@BackupPath, '''', '''''') + ''''

	INSERT INTO @Table2008
	EXEC(@fileListStatement2008)

	--SELECT * FROM @Table  

	SET @LogicalNameData=(SELECT LogicalName FROM @Table2008 WHERE Type='D')
	SET @LogicalNameLog=(SELECT LogicalName FROM @Table2008 WHERE Type='L')
	SET @PhysicalNameData=(SELECT PhysicalName FROM @Table2008 WHERE Type='D')
	SET @PhysicalNameLog=(SELECT PhysicalName FROM @Table2008 WHERE Type='L')

	IF (@PhysicalNameData NOT LIKE '%.mdf') BEGIN
		SET @PhysicalNameData = @PhysicalNameData + '.mdf'
	END

	IF (@PhysicalNameLog NOT LIKE '%.ldf') BEGIN
		SET @PhysicalNameLog = @PhysicalNameLog + '.ldf'
	END

	IF @DestinationPath IS NULL OR LTRIM(RTRIM(@DestinationPath)) = '' BEGIN

		SELECT @DestinationPath = SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1)
		FROM master.sys.master_files
		WHERE database_id = 1 AND file_id = 1

	END

	set @NewPhysicalNameData = @DestinationPath + @NewDBName + '.mdf'
	set @NewPhysicalNameLog = @DestinationPath + @NewDBName + '_1.ldf'

	RESTORE DATABASE @NewDBName 
	FROM DISK = @BackupPath
	WITH MOVE @LogicalNameData TO @NewPhysicalNameData, 
		 MOVE @LogicalNameLog TO @NewPhysicalNameLog,  
		 REPLACE,
		 STATS = 10

	SELECT  @NewPhysicalNameData, @NewPhysicalNameLog

END
ELSE BEGIN

	IF CHARINDEX('\', @BackupPath) <= 0 BEGIN
		DECLARE @lastBackupPath VARCHAR(MAX)
		SET @lastBackupPath = NULL

		SELECT TOP 1 @lastBackupPath = physical_device_name
		FROM msdb.dbo.backupset AS a
		INNER JOIN msdb.dbo.backupmediafamily AS b
				ON a.media_set_id = b.media_set_id
		ORDER BY a.backup_finish_date DESC

		IF CHARINDEX('\', @lastBackupPath) > 0 BEGIN
			SET @lastBackupPath = LEFT(@lastBackupPath, LEN(@lastBackupPath) - CHARINDEX('\', REVERSE(@lastBackupPath)))
		END

		SET @BackupPath = @lastBackupPath + '\' + @BackupPath
	END

	DECLARE @Table2005 TABLE (LogicalName varchar(max),[PhysicalName] varchar(max), [Type] varchar, [FileGroupName] varchar(128), [Size] varchar(128), 
	[MaxSize] varchar(128), [FileId] varchar(128), [CreateLSN] varchar(128), [DropLSN] varchar(128), [UniqueId] varchar(128), [ReadOnlyLSN] varchar(128), [ReadWriteLSN] varchar(128), 
	[BackupSizeInBytes] varchar(128), [SourceBlockSize] varchar(128), [FileGroupId] varchar(128), [LogGroupGUID] varchar(128), [DifferentialBaseLSN] varchar(128), [DifferentialBaseGUID] varchar(128), [IsReadOnly] varchar(128), [IsPresent] varchar(128))

	DECLARE @restoreFileListOnlyStatement NVARCHAR(MAX)
	SET @restoreFileListOnlyStatement = 'RESTORE FILELISTONLY FROM DISK=''{{ BACKUP_FILE_PATH }}'''

	SET @restoreFileListOnlyStatement = REPLACE(@restoreFileListOnlyStatement, '{{ BACKUP_FILE_PATH }}', REPLACE(@BackupPath, '''', ''''''))

	INSERT INTO @Table2005
	EXEC(@restoreFileListOnlyStatement)

	SET @LogicalNameData = (SELECT LogicalName FROM @Table2005 WHERE Type = 'D')
	SET @LogicalNameLog = (SELECT LogicalName FROM @Table2005 WHERE Type = 'L')
	SET @PhysicalNameData = (SELECT PhysicalName FROM @Table2005 WHERE Type = 'D')
	SET @PhysicalNameLog = (SELECT PhysicalName FROM @Table2005 WHERE Type = 'L')

	IF (@PhysicalNameData NOT LIKE '%.mdf') BEGIN
		SET @PhysicalNameData = @PhysicalNameData + '.mdf'
	END

	IF (@PhysicalNameLog NOT LIKE '%.ldf') BEGIN
		SET @PhysicalNameLog = @PhysicalNameLog + '.ldf'
	END

	IF @DestinationPath IS NULL OR LTRIM(RTRIM(@DestinationPath)) = '' BEGIN

		SELECT @DestinationPath = SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1)
		FROM master.sys.master_files
		WHERE database_id = 1 AND file_id = 1

	END

	set @NewPhysicalNameData = @DestinationPath + @NewDBName + '.mdf'
	set @NewPhysicalNameLog = @DestinationPath + @NewDBName + '_1.ldf'


	DECLARE @restoreStatement NVARCHAR(MAX)
	SET @restoreStatement = ''

	SET @restoreStatement = @restoreStatement + 'RESTORE DATABASE [{{ NEW_DATABASE_NAME }}]' + CHAR(13)
	SET @restoreStatement = @restoreStatement + 'FROM DISK = ''{{ BACKUP_FILE_PATH }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + 'WITH MOVE ''{{ OLD_LOGICAL_DATA_NAME }}'' TO ''{{ NEW_PHYSICAL_DATA_NAME }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '	 ,MOVE ''{{ OLD_LOGICAL_LOG_NAME }}'' TO ''{{ NEW_PHYSICAL_LOG_NAME }}''' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '    ,REPLACE' + CHAR(13)
	SET @restoreStatement = @restoreStatement + '    ,STATS = 10' + CHAR(13) + CHAR(13)

	SET @restoreStatement = @restoreStatement + 'SELECT  ''{{ NEW_PHYSICAL_DATA_NAME }}'', ''{{ NEW_PHYSICAL_LOG_NAME }}'''

	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_DATABASE_NAME }}', REPLACE(@NewDBName, ']', ']]'))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ BACKUP_FILE_PATH }}', REPLACE(@BackupPath, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ OLD_LOGICAL_DATA_NAME }}', REPLACE(@LogicalNameData, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_PHYSICAL_DATA_NAME }}', REPLACE(@NewPhysicalNameData, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ OLD_LOGICAL_LOG_NAME }}', REPLACE(@LogicalNameLog, '''', ''''''))
	SET @restoreStatement = REPLACE(@restoreStatement, '{{ NEW_PHYSICAL_LOG_NAME }}', REPLACE(@NewPhysicalNameLog, '''', ''''''))

	EXEC(@restoreStatement)

END")]
        public string RestoreDatabaseWithMoveScript {
            // New files are named from the destination and the new name alone: the data file is
            // name + '.mdf' and the log is name + '_1.ldf'. So destination 'C:\SQL\DATA\' and name
            // 'Copy' give 'C:\SQL\DATA\Copy.mdf' and 'C:\SQL\DATA\Copy_1.ldf'. A destination
            // passed in by the caller is concatenated directly, so it needs a trailing separator.
            get {
                return ((string)(this["RestoreDatabaseWithMoveScript"]));
            }
            set {
                this["RestoreDatabaseWithMoveScript"] = value;
            }
        }
    }
}
