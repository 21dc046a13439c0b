namespace Melvato.BzProduct.Property
{
    /// <summary>制限(Windows操作)結果の報告値</summary>
    public static class Restriction
    {
        /// <summary>報告の種類(RestrictionResultRequestData.Type)</summary>
        public enum StandardPolicyHeadType
        {
            抹消 = 11,
            仮想マシン = 12,
        }

        /// <summary>命令の状態(RestrictionResultRequestData.Status)</summary>
        public enum RestrictionStatus
        {
            CommandReception = 1,
        }

        /// <summary>実行元(RestrictionResultRequestData.Mode)</summary>
        public enum RestrictionMode
        {
            Local = 0,
            Remote = 1,
        }

        /// <summary>結果の文字列(RestrictionResultRequestData.StatusString)</summary>
        public static class ParamStatusString
        {
            /// <summary>エージェントが実行しなかった</summary>
            public const string BZスキップ = "98";
            /// <summary>仮想マシンのため実行できない</summary>
            public const string 仮想マシンのため実行できない = "99";
        }
    }
}
