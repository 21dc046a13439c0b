using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--機器情報レスポンス用(簡素な情報、機器検索 SEARCH_MC_SIMPLE_DATA の1件分)
    //-------------------------------------------------------------------------
    public class MachineSimpleResponseDataEx : MachineSimpleResponseData
    {
    }
}
