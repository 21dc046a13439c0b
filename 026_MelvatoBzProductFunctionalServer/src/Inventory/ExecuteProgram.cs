/*
 * Describes a program to run for inventory: separate 32-bit and 64-bit paths, arguments, a wait
 * flag and a success code, all as strings.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸実行プログラム情報
    /// </summary>
    public class ExecuteProgram
    {
        public string ProgramName { get; set; }
        public string ProgramPath32bit { get; set; }
        public string ProgramPath64bit { get; set; }
        public string Args { get; set; }
        public string WaitFlag { get; set; }
        public string SuccessCode { get; set; }
    }
}
