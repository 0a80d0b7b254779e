using System;
using System.Text;
using FenreTix.Classes.Trace;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    /// <summary>
    /// Holds one reference-type object; subclasses restrict what it accepts through
    /// CanManageObject.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_Container<T> : MITEBEX_TrackingHandler, MITEBEX_IContainer<T> where T : class
    {
        //oggetto contrenuto [ T is a reference type ]
        protected T _objectInstance;

        #region ctor
        /// <summary>
        /// Initializes a new empty instance of the class
        /// </summary>
        protected MITEBEX_Container() { }
        protected MITEBEX_Container(T ogg)
        {
            SetObject(ogg);
        }
        #endregion ctor

        #region Generic methods
        /// <summary>
        /// Gets the contained object
        /// </summary>
        /// <returns></returns>
        public virtual T GetObject()
        {
            return _objectInstance;
        }

        /// <summary>
        /// Null reaches CanManageObject too; the default accepts it.
        /// </summary>
        public void SetObject(T val)
        {
            if (!this.CanManageObject(val))
                throw new MITEBEX_ArgumentException(753, "The container cannot manage the given object", "val");
            _objectInstance = val;
        }

        /// <summary>
        /// Returns true if this container can manage the given instance, false otherwise.
        /// Subclasses may want to change this behaviour in order to add constraints on the managed objects.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public virtual bool CanManageObject(T val)
        {
            return true;
        }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("Object instance = ");
            sb.AppendLine(MITEBEX_Utils.SafeCastToString(_objectInstance, "NULL"));
            sb.Append("Object type = ");
            sb.AppendLine((_objectInstance == null) ? "UNDEFINED" : _objectInstance.GetType().FullName);
            
            sb.Append(base.ToString());
            return sb.ToString();
        }

        #endregion generic methods

    }
}
