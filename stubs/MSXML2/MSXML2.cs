// Stand-in for the COM interop of Windows' MSXML (MSXML2), which no registry serves and which
// can't run here: only the members that SqlHelper.GetFormula calls, and one element class over
// System.Xml's XmlElement so that a caller has a node to hand in.
using System.Xml;

namespace MSXML2
{
    public interface IXMLDOMNode
    {
    }

    public interface IXMLDOMElement : IXMLDOMNode
    {
        /// <summary>The attribute's value, or null when the element has no such attribute.</summary>
        object getAttribute(string name);
    }

    public class DOMElement : IXMLDOMElement
    {
        private readonly XmlElement element;

        public DOMElement(XmlElement element)
        {
            this.element = element;
        }

        public object getAttribute(string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }
    }
}
