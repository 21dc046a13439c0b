using System;

namespace Melvato.BzProduct.Common {
    #region DTKのPCカードリスト
    /// <summary>
    /// DTKのPCカードリストを定義します。
    /// </summary>
    [Serializable]
    public class BzMPDicDTKPCCardList : BzMPDicDTKUSBList {
    }
    #endregion
}
