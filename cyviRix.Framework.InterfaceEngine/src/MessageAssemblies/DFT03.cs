using System.Windows.Forms;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Interfaces;
using cyviRix.Prm.BusinessObject.DispatcherManager;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>   This is Server DFT(OP - Outpatient Service) Interface. It uses the DFTP03 processing unchanged.
    /// </summary>

    public class DFT03 : DFTP03
    {

    }
}
