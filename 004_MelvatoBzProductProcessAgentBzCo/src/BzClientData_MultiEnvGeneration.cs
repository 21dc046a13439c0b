namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// マルチ環境世代管理 クラス
    /// </summary>
    [Serializable]
    public class BzClientData_MultiEnvGeneration : System.ICloneable
    {
        /// <summary>
        /// ID
        /// </summary>
        protected int id;

        /// <summary>
        /// 世代配列
        /// </summary>
        protected List<BzClientData_MultiEnvInfo> generationArray;

        /// <summary>
        /// Initializes a new instance of the <see cref="BzClientData_MultiEnvGeneration"/> class.
        /// コンストラクタ
        /// </summary>
        public BzClientData_MultiEnvGeneration()
        {
            // The ID -1 marks a generation set with no assigned ID. The list is created here so
            // callers never see null.
            this.id = -1;
            this.generationArray = new List<BzClientData_MultiEnvInfo>();
        }

        /// <summary>
        /// Gets or sets the ID.
        /// ID を取得・設定します。
        /// </summary>
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Gets the size of the generation.
        /// 世代配列の数を計算して返します。
        /// </summary>
        /// <returns>世代配列の数を返します。</returns>
        public int GetGenerationSize()
        {
            return this.generationArray.Count;
        }

        /// <summary>
        /// 指定した場所の世代配列データを返します。
        /// </summary>
        /// <param name="pos">場所。</param>
        /// <returns>世代配列データを返します。ポジションを超えている場合は最初</returns>
        public BzClientData_MultiEnvInfo GetGenerationData(int pos)
        {
            // Positions past the end fall back to the first entry, for example pos 5 with 3
            // entries returns entry 0. With an empty list the indexer throws
            // ArgumentOutOfRangeException.
            if (pos >= this.generationArray.Count)
            {
                pos = 0;
            }

            return this.generationArray[pos];
        }

        /// <summary>
        /// 世代配列データを上書きします。
        /// </summary>
        /// <param name="pos">場所。</param>
        /// <param name="data">データ。</param>
        /// <returns>上書きできた場合は true を返します。</returns>
        public bool SetGenerationData(int pos, BzClientData_MultiEnvInfo data)
        {
            // Only existing slots can be overwritten, so this never grows the list. Use
            // AddGenerationData to append.
            if (this.GetGenerationSize() > pos)
            {
                this.generationArray[pos] = data;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 世代配列データを追加します。
        /// </summary>
        /// <param name="data">データ。</param>
        public void AddGenerationData(BzClientData_MultiEnvInfo data)
        {
            this.generationArray.Add(data);
        }

        /// <summary>
        /// 世代配列データを削除します。
        /// </summary>
        /// <param name="pos">場所。</param>
        public void DelGenerationData(int pos)
        {
            // Positions past the end are ignored silently instead of throwing.
            if (this.GetGenerationSize() <= pos)
            {
                return;
            }

            this.generationArray.RemoveAt(pos);
        }

        /// <summary>
        /// 指定したオブジェクトの複製を返す
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public virtual object Clone()
        {
            // The list is rebuilt with cloned entries so that editing the clone's generations
            // never changes this instance.
            var clone = (BzClientData_MultiEnvGeneration)this.MemberwiseClone();

            if (this.generationArray != null)
            {
                var newGenArray = new List<BzClientData_MultiEnvInfo>();

                foreach (BzClientData_MultiEnvInfo data in this.generationArray)
                {
                    var newData = (BzClientData_MultiEnvInfo)data.Clone();
                    newGenArray.Add(newData);
                }

                clone.generationArray = newGenArray;
            }

            return clone;
        }
    }
}
