/*
 * Defines the event-argument classes that carry payloads from event raisers to handlers.
 * Due_EventArgs keeps its payload in a Hashtable: either one object wrapped under the "info" key,
 * or a table the caller supplies. It can render that payload as text. Due_MessageEventArgs adds a
 * title and description, and the user-action and error-message classes extend it with a feedback
 * slot or an exception. Due_ValueEventArgs<T> and its Int32, String and Keys subclasses carry a
 * typed Value instead of the table. Due_AsyncCompletedEventArgs<T> reuses the framework's
 * UserState slot as its typed value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Due.Events
{
    /// <summary>
    /// Extends the standard .net AsyncCompletedEventArgs, that stores a generic value and error info
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    [ComVisible(true)] 
    public class Due_AsyncCompletedEventArgs<T> : AsyncCompletedEventArgs, Sys.Due_IHasValueGet<T>
    {
        public Due_AsyncCompletedEventArgs(Exception error, bool cancelled, T userState) : base(error, cancelled, userState)
        {
        }

        /// <summary>
        /// Gets the strongly typed value
        /// </summary>
        public T Value
        {
            // Unboxing UserState throws InvalidCastException when it holds something other than a
            // T. When UserState is null and T is a value type, it throws NullReferenceException.
            get { return (T) UserState; }
        }

        public override string ToString()
        {
            string ret = String.Empty;

            if(Error != null)
            {
                // The error line is written only when Error is set, while the cancelled and
                // user-state lines are always written. The whole block goes after the base class's
                // own ToString text.
                ret += "Error: " + Utils.Due_ReflectionUtils.GetExtendedDescription(Error) + Utils.Due_StringUtils.ReturnNewLine;
            }

            ret += "Cancelled: " + Cancelled + Utils.Due_StringUtils.ReturnNewLine;
            ret += "User State (" + typeof(T).Name + "): " + UserState + Utils.Due_StringUtils.ReturnNewLine;
         
            return base.ToString() + ret;
        }
    };

    /// <summary>
    /// Event argument to ask a file path, delegating this ask
    /// to the user interface
    /// </summary>
    [ComVisible(true)] 
    public class Due_FileSelectionRequestedEventArgs : EventArgs
    {
        public string Title { get; protected set; }

        public string Filter { get; protected set; }

        /// <summary>
        /// Unlike Title and Filter, this has a public setter, so a handler can write back the
        /// chosen path for the raiser to read once the event returns.
        /// </summary>
        public string SelectedFilePath { get; set; }

        public Due_FileSelectionRequestedEventArgs(string title, string filter)
        {
            Title = title;
            Filter = filter;
        }
    }

    /// <summary>
    /// Enahnced the standard user action message
    /// </summary>
    [ComVisible(true)] 
    public class Due_UserActionEventArgs<T> : Due_MessageEventArgs
    {
        /// <summary>
        /// Publicly settable so the handler can return the user's answer to the code that raised
        /// the event.
        /// </summary>
        public T UserFeedback { get; set; }

        public Due_UserActionEventArgs(string info, string title, string description) : base(info, title, description)
        {
        }

        public Due_UserActionEventArgs(Hashtable info, string title, string description) : base(info, title, description)
        {
        }
    }

    /// <summary>
    /// Error message event arguments
    /// </summary>
    [ComVisible(true)] 
    public class Due_ErrorMessageEventArgs : Due_MessageEventArgs
    {
        public Exception Exception { get; private set; }

        public Due_ErrorMessageEventArgs(string info, string title, string description, Exception exception) : base(info, title, description)
        {
            Exception = exception;
        }

        public Due_ErrorMessageEventArgs(Hashtable info, string title, string description, Exception exception) : base(info, title, description)
        {
            Exception = exception;
        }

        public override string ToString()
        {
            string ret = base.ToString();

            if(Exception != null)
            {
                // The exception details are appended only when an exception was given; otherwise
                // the text matches the plain message form.
                return ret + "\r\nException:\r\n" + Utils.Due_ReflectionUtils.GetExtendedDescription(Exception);
            }
            else
            {
                return ret;
            }
        }
    }

    /// <summary>
    /// Delivers a serializable set of data to event consumers
    /// </summary>
    [ComVisible(true)] 
    public class Due_EventArgs : EventArgs
    {
        /// <summary>
        /// This can be null when the Hashtable constructor receives null, as Due_ValueEventArgs
        /// passes. InfoTxt checks for that case, but InfoInternalValue would throw
        /// NullReferenceException on a null table.
        /// </summary>
        private readonly Hashtable _info;

        /// <summary>
        /// Construct a new 
        /// </summary>
        public Due_EventArgs(object info)
        {
            _info = new Hashtable();
            // The single-object form stores under "info", the same key InfoInternalValue reads
            // back.
            _info["info"] = info;
        }

        public Due_EventArgs(Hashtable info)
        {
            _info = info;
        }

        /// <summary>
        /// Get all event info enclosed in an hashtable
        /// </summary>
        public Hashtable Info
        {
            get { return _info; }
        }

        /// <summary>
        /// Get the internal event info as a text log
        /// </summary>
        public String InfoTxt
        {
            get
            {
                var ret = new System.Text.StringBuilder();

                if (Info != null && Info.Count > 0)
                {

                    // With exactly one entry, only its value is written and the key is dropped.
                    // For example, new Due_EventArgs("done") renders as "done".
                    if (Info.Count == 1)
                    {
                        // With one value use a smart text conversion
                        foreach (DictionaryEntry value in Info)
                        {
                            ret.Append(value.Value);
                        }

                        return ret.ToString();
                    }

                    ret.Append("{ ");
                    // The keys are cast to string, so a supplied table with a non-string key
                    // throws InvalidCastException here. The entry order follows Hashtable
                    // enumeration, not insertion. A table of a=1 and b=2 renders as "{ a=1; b=2;
                    // }" or with the two pairs swapped.
                    foreach (string key in Info.Keys)
                    {
                        ret.Append(key);
                        ret.Append("=");
                        ret.Append(Info[key]);
                        ret.Append("; ");
                    }
                    ret.Append("}");

                    return ret.ToString();
                }

                // A null or empty table yields an empty string.
                return ret.ToString();
            }
        }

        public override string ToString()
        {
            return InfoTxt;
        }

        /// <summary>
        /// Get the internal event info as an object
        /// </summary>
        public object InfoInternalValue
        {
            // Returns null when a supplied table has no "info" key, because the Hashtable indexer
            // returns null for missing keys.
            get { return _info["info"]; }
        }

        /// <summary>
        /// Get or stores an integer coded result
        /// </summary>
        public int Code { get; set; }
    }

    /// <summary>
    /// Standard message event arguments
    /// </summary>
    [ComVisible(true)] 
    public class Due_MessageEventArgs : Due_EventArgs
    {
        public string Title { get; private set; }
        public string Description { get; private set; }

        public Due_MessageEventArgs(string info, string title, string description) : base(info)
        {
            Title = title;
            Description = description;
        }

        public Due_MessageEventArgs(Hashtable info, string title, string description) : base(info)
        {
            Title = title;
            Description = description;
        }

        public override string ToString()
        {
            string ret = string.Empty;

            if (Utils.Due_StringUtils.HasContent(Title))
            {
                ret += "Title: " + Title + Utils.Due_StringUtils.ReturnNewLine;
            }

            if (Utils.Due_StringUtils.HasContent(Description))
            {
                ret += "Description: " + Description + Utils.Due_StringUtils.ReturnNewLine;
            }

            string readableInfo = base.ToString();

            // The "Info: " label is added only when a title or description was written. For
            // example, with an empty title and description and info "x", the result is just "x".
            if (Utils.Due_StringUtils.HasContent(ret))
            {
                return ret + "Info: " + readableInfo;
            }
            else
            {
                return readableInfo;
            }
        }
    }

    /// <summary>
    /// Contains property change infos
    /// </summary>
    [ComVisible(true)] 
    public class Due_PropertyChangedEventArgs : EventArgs
    {
        private readonly string _propertyName;
        private readonly object _oldValue;
        private readonly object _newValue;

        public Due_PropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
        {
            if(!Utils.Due_StringUtils.HasContent(propertyName))
            {
                throw new ArgumentException("Cannot use an empty or null property name");
            }

            _propertyName = propertyName;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public object OldValue
        {
            get { return _oldValue; }
        }

        public object NewValue
        {
            get { return _newValue; }
        }
    }

    /// <summary>
    /// Event args with one parameter
    /// </summary>
    /// <typeparam name="T">The parameter type</typeparam>
    [ComVisible(true)] 
    public class Due_ValueEventArgs<T> : Due_EventArgs, Sys.Due_IHasValueGet<T>
    {
        /// <summary>
        /// Passing a null table leaves Info null, so InfoTxt and ToString return an empty string.
        /// The payload lives only in Value.
        /// </summary>
        public Due_ValueEventArgs(T val) : base((Hashtable) null)
        {
            Value = val;
        }

        /// <summary>
        /// Gets or sets the current value
        /// </summary>
        public T Value { get; protected set; }
    }

    [ComVisible(true)] 
    public class Due_IntValueEventArgs : Due_ValueEventArgs<Int32>
    {
        public Due_IntValueEventArgs(Int32 val) : base(val)
        {
        }
    }

    [ComVisible(true)] 
    public class Due_StringValueEventArgs : Due_ValueEventArgs<String>
    {
        public Due_StringValueEventArgs(String val):base(val)
        {
        }
    }

    [ComVisible(true)] 
    public class Due_KeysValueEventArgs : Due_ValueEventArgs<System.Windows.Forms.Keys>
    {
        public Due_KeysValueEventArgs(System.Windows.Forms.Keys val) : base(val)
        {
        }
    }   

}
