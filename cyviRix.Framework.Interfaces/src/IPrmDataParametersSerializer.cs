/*
 * Holds a settable list of IDataParameter objects.
 */
using System.Collections.Generic;
using System.Data;

namespace cyviRix.Framework.Interfaces
{
    public interface IPrmDataParametersSerializer
    {
        List<IDataParameter> DataParameters { get; set; }
    }
}
