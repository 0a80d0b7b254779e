using System.Runtime.InteropServices;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Implement the properties resulting in concatenation of title and description
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SmartDescription<T> : MITEBEX_IHasName_Get,
                                           MITEBEX_IHasName_Get<string>,
                                           MITEBEX_IHasDescription_Get<string>,
                                           MITEBEX_IHasValue<T>
                                    
                                           where T : MITEBEX_IHasName_Get
    {
        private T _value;

        /// <summary>
        /// CTOR: Build the instance with a given value
        /// </summary>
        /// <param name="value"></param>
        public MITEBEX_SmartDescription(T value)
        {
            _value = value;
        }

        #region MITEBEX_IHasTitle printable support

        /// <summary>
        /// Name of this instance
        /// </summary>
        public string Name
        {
            get
            {
                // A null value gives an empty name and description, so ToString then returns a
                // single space.
                if (_value == null)
                {
                    return string.Empty;
                }

                return _value.Name;
            }
        }

        /// <summary>
        /// Description of this instance
        /// </summary>
        public string Description
        {
            get
            {
                if (_value == null)
                {
                    return string.Empty;
                }

                // If string description the use it first
                if (_value is MITEBEX_IHasDescription_Get<string>)
                {
                    // The checks run in this order and the first interface the value implements
                    // wins. ToString is only the last resort.
                    return ((MITEBEX_IHasDescription_Get<string>)_value).Description;
                }

                // If only description then use it first
                if (_value is MITEBEX_IHasDescription)
                {
                    return ((MITEBEX_IHasDescription)_value).Description;
                }

                // If generic description then use it first
                if (_value is MITEBEX_IHasDescription<string>)
                {
                    return ((MITEBEX_IHasDescription<string>)_value).Description;
                }

                return _value.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Value of the instance
        /// </summary>
        public T Value
        {
            get { return _value; }
        }

        /// <summary>
        /// ToString() override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Name and description are always separated by one space, even when either is empty.
            return Name + " " + Description;
        }
    }
}
