/*
 * Abstract base for buffered writers that save their XML-serializable items to one file on disk.
 * Subclasses decide the file path through GetFileName, and this class handles the file system
 * around it. Flush makes sure the file's directory exists, opens the file with truncation, sets
 * the inherited Writer to it, and then lets the base Flush write the buffered items. CleanUp
 * deletes matching files in TargetFolder on its own and does not depend on Flush.
 */
using System;
using FenreTix.Classes.Xml;
using System.IO;
using FenreTix.Classes.Utils;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    [ComVisible(true)]
    public abstract class MITEBEX_FileSystemBufferedWriter<T> : MITEBEX_XmlSerializableBufferedWriter<T> where T : MITEBEX_IXmlSerializableDeserializable
    {

        #region protected abstract methods

        /// <summary>
        /// Gets the file name which can contains a prefix and a sufflix.
        /// You can build the prefix to store both simple and complex files.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetFileName();
        #endregion protected abstract methods

        #region private fields
        

        private string _fileNameFormat = "{0}";
        private DirectoryInfo _targetFolder;

        #endregion private fields

        #region ctor
        /// <summary>
        /// A null folder is rejected with code 556. When a debugger is attached, the chosen folder
        /// is echoed to the console.
        /// </summary>
        public MITEBEX_FileSystemBufferedWriter(
            DirectoryInfo targetFolder, // where to store itemss
            string fileNameFormat
            ) 
        {
            if (targetFolder == null)
                throw new MITEBEX_ArgumentNullException(556, "targetFolder", "Cannot create a buffer with a null target folder");

            _targetFolder = targetFolder;
            if (Debugger.IsAttached)
                Console.WriteLine(this.GetType().Name + ": _targetFolder=" + _targetFolder);
            // The value goes through SafeCastToString with "{0}" as its second argument, the same
            // value the field starts with. The constructor assigns the field directly, so the
            // token check in the FileNameFormat setter does not apply here.
            _fileNameFormat = MITEBEX_Utils.SafeCastToString(fileNameFormat, "{0}");
        }
        #endregion ctor

        #region properties getter/setter
        public string FileNameFormat
        {
            get { return _fileNameFormat; }
            set 
            {
                // The format must contain the String.Format token "{0}". For example,
                // "items_{0}.xml" is accepted, while "items.xml" or null throws with code 557.
                if ((value == null) || (value.IndexOf("{0}") == -1))
                    throw new MITEBEX_ArgumentException(557, "value","The file name format must contains the explicit String.Format token '{0}'");
                
                _fileNameFormat = value; 
            }
        }

        public DirectoryInfo TargetFolder
        {
            get { return _targetFolder; }
            set
            {
                // Null is rejected with code 558, so TargetFolder stays non-null after a
                // successful construction.
                if (value == null)
                    throw new MITEBEX_ArgumentNullException(558, "value", "Cannot set an invalid target folder");
                _targetFolder = value;
            }
        }

        #endregion properties getter/setter

        #region MITEBEX_XmlSerializableBufferedWriter members
        
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }


        /// <summary>
        /// Saves the buffered data to disk
        /// </summary>
        public override void Flush()
        {
            // The path comes from the subclass. A relative name resolves against the process's
            // current directory.
            FileInfo f = new FileInfo(GetFileName());
            
            if (!f.Directory.Exists)
                f.Directory.Create();
            // FileMode.Create overwrites an existing file, so each Flush replaces the previous
            // contents instead of appending to them.
            FileStream fs =new FileStream(f.FullName, FileMode.Create);

            // Writer must be set before base.Flush runs, because that is the stream the base write
            // goes to.
            this.Writer = new StreamWriter(fs);
            base.Flush();
        }

        /// <summary>
        /// Cleans up all the items inside the target folder matching the filter. Returns true if the operation succeeded.
        /// </summary>
        /// <param name="itemsFilesFilter"></param>
        /// <returns></returns>
        public bool CleanUp(string itemsFilesFilter)
        {
            string[] fileNames;

            try
            {
                bool result = true;
                
                // This throws if the folder is missing or the filter is invalid. The outer catch
                // turns that into a false result.
                fileNames = Directory.GetFiles(this.TargetFolder.FullName, itemsFilesFilter);

                foreach (string s in fileNames)
                {
                    try
                    {
                        // The existence check skips a file that vanished between listing and
                        // deletion, and does not count it as a failure.
                        if (File.Exists(s))
                            File.Delete(s);
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(this.GetType().Name + ".CleanUp (1): " + e);
                        // A single failed delete marks the result false, but the loop continues
                        // with the remaining files.
                        result = false;
                    }
                }                
                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(this.GetType().Name + ".CleanUp (2): " + e);
                return false;
            }            
        }               


        #endregion

        #region object members
        public override string ToString()
        {
            // This calls the subclass GetFileName, so any exception from it surfaces here as well.
            return GetType().FullName + ": TargetFolder=" + TargetFolder + "; Target file=" + GetFileName();
        }
        #endregion

    }
}
