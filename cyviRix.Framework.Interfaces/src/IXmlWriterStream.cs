/*
 * Disposable subset of XmlWriter-style calls for writing elements, attributes, text and raw
 * markup, with Value returning a string.
 */
using System;
using System.Xml.Serialization;


namespace cyviRix.Framework.Interfaces
{
    public interface IXmlWriterStream : IDisposable
    {
        void WriteRaw(string data);
        void WriteString(string text);
        void WriteStartElement(string localName);
        void WriteEndElement();
        void WriteAttributeString(string localName, string value);

        string Value { get; }


    }

   
}
