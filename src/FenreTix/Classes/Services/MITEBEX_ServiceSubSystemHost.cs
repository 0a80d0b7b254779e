/*
 * Holds one process-wide service in a static property that anyone can read or replace, with no
 * checks or locking.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Services {

    /// <summary>
    /// Hosts the globally shared service instance.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_ServiceSubSystemHost {
        public static MITEBEX_IService ServiceSubSystem {
            get {
                return _service;
            }
            set {
                _service = value;
            }
        }

        private static MITEBEX_IService _service;
    }
}
