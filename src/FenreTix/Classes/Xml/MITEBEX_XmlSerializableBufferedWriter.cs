/*
 * Buffers items of type T in memory and writes them out as one XML document through a StreamWriter
 * in batches. Add appends to the list built by the subclass's GetNewItemsList and calls Flush once
 * the count reaches MaxSize. Flush writes the list's XML, closes the writer and empties the list.
 * A Writer must be set before any flush, and because each flush closes it, a new Writer is needed
 * before the next one. The buffered items serialize under an "items" child element and are read
 * back from it.
 */
using System;
using System.IO;
using System.Xml;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Xml
{
    [ComVisible(true)]
    public abstract class MITEBEX_XmlSerializableBufferedWriter<T> : MITEBEX_XmlSerializableDeserializable where T : MITEBEX_IXmlSerializableDeserializable
    {
       private StreamWriter _writer;
        private MITEBEX_XmlSerializableDeserializableList<T> _items;

        protected abstract Object GetNewItemsList();

        private int _maxSize = 100;
        private const string _itemsTagName = "items";

        public MITEBEX_XmlSerializableBufferedWriter()
        {
            // This is a virtual call from the base constructor, so it runs before any subclass
            // field initializers or constructor body. The returned object must be an
            // MITEBEX_XmlSerializableDeserializableList<T>, or the cast throws.
            _items = (MITEBEX_XmlSerializableDeserializableList<T>)GetNewItemsList();
        }

        public int MaxSize
        {
            get { return _maxSize; }
            set
            {
                if (value <= 0)
                {
                    throw new MITEBEX_ArgumentException(573, "The max size must be greater that zero", "value");
                }
                else if (value < Items.Count)
                {
                    throw new MITEBEX_ArgumentException(574, "Cannot set a MaxSize lower that the current number of items", "value");
                }
                else
                {
                    _maxSize = value;
                }
            }
        }

        public StreamWriter Writer
        {
            get { return _writer; }
            set
            {
                if (value == null)
                {
                    throw new MITEBEX_ArgumentNullException(575,"value","Cannot set a null writer");
                }
                _writer = value;
            }
        } 

        protected MITEBEX_XmlSerializableDeserializableList<T> Items
        {
            get { return _items; }
        }


        virtual public void Add(T newItem)
        {
	        Items.Add(newItem);
	        // With MaxSize 3, the third Add brings Count to 3 and flushes, leaving the buffer
	        // empty.
	        if (Items.Count >= MaxSize)
	        {
                Flush();
	        }
        }

        virtual public void Flush()
        {
            if (Writer == null)
            {
                throw new MITEBEX_InvalidOperationException(576, "Cannot flush the buffer since the writer was not set");
            }
             
		    // If writing throws, Clear is not reached and the items stay buffered.
		    Writer.Write(GetPendingContent());
		    Writer.Flush();
            // Writer must be replaced before the next flush, since writing to a closed
            // StreamWriter throws.
            Writer.Close();
            Items.Clear();
	    }

        virtual protected string GetPendingContent()
        {
            return Items.ToXmlDom().OuterXml;
        }

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, Items, _itemsTagName, MITEBEX_TypeSerializationMode.DontSerialize);
		
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
            {
                throw new MITEBEX_ArgumentNullException(577, "nodo", "Unable to deserialize because the given xml node is null");
            }
            // The items read from the "items" child replace the current buffer.
            _items = SerializationProcessor.FromParentXmlNode<MITEBEX_XmlSerializableDeserializableList<T>>(nodo, this.Items, _itemsTagName);

        }
    }

}
