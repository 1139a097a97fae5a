/*
 * A contract for objects that append a segment to an HL7 XML message, which is passed by
 * reference.
 */
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    public interface IHl7Segment
    {
        void AppendSegment(ref XmlDocument hl7Message);
    }
}
