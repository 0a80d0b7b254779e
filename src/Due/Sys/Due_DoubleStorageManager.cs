/*
 * Keeps values of one XML-serializable type both in a sorted in-memory cache and as one file per
 * key, in a working folder beside the executing assembly. Subclasses choose where each value
 * lives: SaveToFileAndCache writes to both, LoadFromFileAndCache pulls a file into the cache, and
 * SyncDataStorage reconciles a key by letting memory win over disk. Reset empties both stores.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Due.Utils;
using System.IO;
using System.Xml;
using System.Text;
using log4net;
using Due.Events;

namespace Due.Sys
{
    /// <summary>
    /// TipoChiavi: The key type
    /// TipoDati: The storage object type, serialized as XML
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Due_DoubleStorageManager<TipoChiavi, TipoDati> : Due_BaseManager, Due_IReset where TipoDati : class
    {
        #region Constructors

        public Due_DoubleStorageManager()
            : base()
        {
            // WorkingFolder and GetStorageFolderName are virtual and are called here, before any
            // subclass constructor body has run. Overrides must therefore not rely on subclass
            // fields set in those constructors.
            if (!Directory.Exists(this.WorkingFolder))
            {
                Directory.CreateDirectory(this.WorkingFolder);
            }
        }

        #endregion Constructors

        #region Fields

        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(TipoDati));
        /// <summary>
        /// Keys must be comparable by the default comparer, since SortedDictionary orders them on
        /// insert.
        /// </summary>
        private readonly SortedDictionary<TipoChiavi, TipoDati> _dataCache = new SortedDictionary<TipoChiavi, TipoDati>();

        #endregion

        #region Properties

        protected SortedDictionary<TipoChiavi, TipoDati> DataCache 
        {
            get 
            {
                return _dataCache;
            }
        }
        
        public virtual string WorkingFolder
        {
            get 
            {
                return Path.Combine(Due_ReflectionUtils.GetExecutingAssemblyLocation().Directory.FullName, this.GetStorageFolderName()); 
            }
        }
        
        #endregion Properties

        #region Methods

        public void Reset()
        {
            this.DataCache.Clear();

            // Deletes every file directly in the folder, not only .data files; subfolders are left
            // alone.
            FileInfo[] files = new DirectoryInfo(this.WorkingFolder).GetFiles();

            for (int i = 0; i < files.Length; i++)
            {
                files[i].Delete();
            }
        }

        protected virtual string GetStorageFolderName() 
        {
            return "Checksums";
        }

        protected TipoDati SyncDataStorage(TipoChiavi key)
        {
            // Memory wins: a cached value overwrites its file, and only a key missing from memory
            // is read from disk. A key found in neither place gives null.
            if (this.IsStoredInMemory(key))
            {
                return this.SaveToFile(key);
            }

            if (this.IsStoredInFile(key)) 
            {
                return this.LoadFromFileAndCache(key);
            }

            return default(TipoDati);
        }

        protected bool IsStoredInMemory(TipoChiavi key)
        {
            return this.DataCache.ContainsKey(key);
        }

        protected void SaveToFileAndCache(TipoChiavi key, TipoDati data)
        {
            this.DataCache[key] = data;
            this.SaveToFile(key);
        }

        protected bool IsStoredInFile(TipoChiavi key)
        {
            return File.Exists(this.GetFilePath(key));
        }

        protected virtual string GetFilePath(TipoChiavi key)
        {
            // The key's ToString becomes the file name, e.g. key 42 gives "42.data", so keys must
            // render as valid file names.
            return Path.Combine(this.WorkingFolder, key + ".data"); 
        }

        protected TipoDati LoadFromFileAndCache(TipoChiavi key)
        {
            TipoDati maxData = this.LoadFromFile(key);
            this.DataCache[key] = maxData;
            return maxData;
        }

        protected TipoDati LoadFromFile(TipoChiavi key)
        {
            TipoDati dati = default(TipoDati);
            FileStream fileStream = null;

            try
            {
                // FileMode.Open throws when the file is missing, and deserialization errors
                // propagate; the finally block still closes the stream.
                fileStream = new FileStream(this.GetFilePath(key), FileMode.Open);
                XmlReader reader = XmlReader.Create(fileStream);
                dati = (TipoDati)this._serializer.Deserialize(reader);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return dati;
        }

        protected TipoDati SaveToFile(TipoChiavi key)
        {
            // The key must already be cached, otherwise the dictionary throws KeyNotFoundException
            // before any file is touched. An existing file is overwritten, as UTF-8 indented by
            // four spaces.
            TipoDati data = this.DataCache[key];
            XmlTextWriter writer = new XmlTextWriter(this.GetFilePath(key), Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 4;

            try
            {
                this._serializer.Serialize(writer, data);
            }
            finally
            {
                writer.Close();
            }

            return data;
        }

        #endregion

    }
}
