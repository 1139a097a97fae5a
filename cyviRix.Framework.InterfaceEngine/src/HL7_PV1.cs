/*
 * Declares an internal class with an empty parameterless constructor.
 */
using cyviRix.Framework.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    class HL7_PV1
    {
        public HL7_PV1()
        {          
            
        }
    }
  
}
