/*
 * Keeps one object of type T mirrored in an xml file through XmlSerializer. The protected
 * constructor, run by a subclass, loads the file once, and Save overwrites the whole file with the
 * current Value.
 */
using System.IO;
using System.Xml.Serialization;

namespace FenreTix.Classes.Membership
{
    /// <summary>
    /// A value of type T kept in an xml file (XmlSerializer): loaded when created, written back by Save
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_XmlPersistable<T> where T : class, new()
    {
        private readonly string _fileName;
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        public T Value { get; set; }

        protected MITEBEX_XmlPersistable(string fileName)
        {
            _fileName = fileName;
            // A zero-length file is handled like a missing one, so it is not fed to the
            // deserializer.
            if (File.Exists(fileName) && new FileInfo(fileName).Length > 0)
                using (FileStream fs = File.OpenRead(fileName))
                    Value = (T)_serializer.Deserialize(fs);
            // After construction Value is never null, even when no file was read.
            if (Value == null)
                Value = new T();
        }

        public void Save()
        {
            // Locking the instance makes concurrent Save calls on it write the file one at a time.
            lock (this)
            {
                Utils.MITEBEX_Utils.EnsureFolderForFile(_fileName);
                using (FileStream fs = File.Create(_fileName))
                    _serializer.Serialize(fs, Value);
            }
        }
    }
}
