/*
 * Chainable helpers for building XML: elements and attributes are created through the owner
 * document of the element they attach to, and each one is returned so that calls can be chained.
 * Name and value pairs for attributes can be passed as Tuple<string, string> or as the settable
 * StringStringTuple.
 */
using System;
using System.Xml;

namespace Pelranix.Components.Extensions.Extensions
{
    /// <summary>
    /// Settable pair; in AddElement, Item1 is the attribute name and Item2 its value.
    /// </summary>
    public class StringStringTuple
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }

        public StringStringTuple(string item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
    public static class XmlDocumentExtensions
    {
        public static XmlAttribute AddAttribute(this XmlElement element, string attributeName, string attributeValue)
        {
            // Nodes must be created by the same XmlDocument they are attached to, which is why
            // OwnerDocument creates them.
            XmlDocument doc = element.OwnerDocument;

            // Attributes.Append replaces an existing attribute of the same name, so adding one
            // name twice leaves a single attribute holding the last value.
            XmlAttribute attrib = element.Attributes.Append(doc.CreateAttribute(attributeName));
            attrib.Value = attributeValue;
            return attrib;
        }


        public static XmlElement AddElement(this XmlElement element, string elementName)
        {
            XmlElement newElement = element.OwnerDocument.CreateElement(elementName);
            element.AppendChild(newElement);
            return newElement;
        }
        public static XmlElement AddElement(this XmlElement element, string elementName, params Tuple<string, string>[] attributes)
        {
            // The element is attached first, and its attributes are then added in array order.
            XmlElement newElement = element.AddElement(elementName);

            foreach (Tuple<string, string> item in attributes)
            {
                newElement.AddAttribute(item.Item1, item.Item2);
            }
            return newElement;
        }
        public static XmlElement AddElement(this XmlElement element, string elementName, params StringStringTuple[] attributes)
        {
            XmlElement newElement = element.AddElement(elementName);

            foreach (StringStringTuple item in attributes)
            {
                newElement.AddAttribute(item.Item1, item.Item2);
            }
            return newElement;
        }
    }
}
