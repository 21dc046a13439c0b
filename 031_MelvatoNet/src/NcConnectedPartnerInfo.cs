/*
 * Holds the record one endpoint keeps about a connected partner: identity strings, remote address,
 * session IDs, classification, connection state, timestamps, run statistics and byte counters. A
 * client builds a string dictionary of its own details with GetMyPartnerInfo, and the receiving
 * side applies it to an existing record with SetPartnerInfo, which first rejects a session ID
 * differing from the one already stored. The State setter stamps the disconnect time, the byte
 * counters saturate at Int64.MaxValue, and the two display strings are cached on first use. The
 * record is written to and read back from a binary stream through the NcBaseData serialization
 * overrides, which must keep the same field order.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// [J] クライアントとサーバの接続情報を表すクラス。
    /// </summary>
    public class NcConnectedPartnerInfo : NcBaseData
    {
        /// <summary>
        /// Set through Classification or directly by SetPartnerInfo from the received dictionary;
        /// ClearInData resets it to Unknow.
        /// </summary>
        private NcConnectedPartnerClassification ccClassification;
        /// <summary>
        /// Normally written through State, but ClearInData and deserialization assign the field
        /// directly, so they do not stamp timeDisconnected.
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Null until assigned; the public getters turn null into String.Empty, while
        /// ToClientInfoString, Describe and the serializer read the raw field.
        /// </summary>
        private string clientHostName = null;
        private string clientUserName = null;
        private string clientProgramName = null;
        private int clientID = 0;
        /// <summary>
        /// Filled only by SetClientAddressInfo or by deserialization; ClearInData sets it back to
        /// null.
        /// </summary>
        private IPAddress clientIPAddress = null;
        private int clientPortNo = 0;

        private DateTime timeConnectionStart;
        private int tickCountOfLastAccess = 0;
        private DateTime timeLastAccess;
        /// <summary>
        /// DateTime.MaxValue means no disconnect has been recorded; HasDisconnectedTime and
        /// Describe test for exactly that value.
        /// </summary>
        private DateTime timeDisconnected;

        /// <summary>
        /// Running byte total; once the matching flag below is set the total stays pinned at
        /// Int64.MaxValue and further additions are ignored.
        /// </summary>
        private Int64 totalSendTransDataSize = 0;
        private Boolean isOrverFlowOfSendTtds = false;
        private Int64 totalRecvTransDataSize = 0;
        private Boolean isOrverFlowOfRecvTtds = false;

        public int Pdid { get; set; }

        public int Grid { get; set; }

        public int Version { get; set; }

        public int Level { get; set; }

        public int Minor { get; set; }

        /************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NcConnectedPartnerInfo()
            : base()
        {
            // The constructor stamps start and last-access times with local now, unlike
            // ClearInData, which sets both to DateTime.MaxValue.
            timeConnectionStart = DateTime.Now;
            timeLastAccess = DateTime.Now;
            timeDisconnected = DateTime.MaxValue;
            // Goes through the State setter; because the value is NotActive, timeDisconnected
            // keeps its MaxValue.
            this.State = ConnectionState.NotActive;
        }

        /// <summary>
        /// [J] クライアントの分類を取得します。
        /// </summary>
        /// <returns>分類</returns>
        public NcConnectedPartnerClassification Classification
        {
            get
            {
                return ccClassification;
            }

            set
            {
                ccClassification = value;
            }
        }

        /// <summary>
        /// [J] 接続状態を取得・設定します。
        /// </summary>
        /// <returns>接続状態コード</returns>
        public ConnectionState State
        {
            get
            {
                return connectionState;
            }

            set
            {
                connectionState = value;
                // Only a change to Disconnected records a time; setting Closed afterwards keeps
                // the earlier stamp, and setting Disconnected again replaces it with the newer
                // time.
                if (connectionState == ConnectionState.Disconnected)
                {
                    timeDisconnected = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// [J] ソケットからクライアントのIP番地とポート番号を記録します。
        /// </summary>
        /// <param name="csocket">接続ソケット</param>
        public void SetClientAddressInfo(Socket csocket)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            try
            {
                if (csocket == null)
                {
                    this.clientIPAddress = new IPAddress(0L);
                    this.clientPortNo = 0;
                }
                else
                {
                    // RemoteEndPoint is cast to IPEndPoint; if reading it throws, the handlers
                    // below catch the exception and the previously stored address and port stay as
                    // they were.
                    IPEndPoint rep = (IPEndPoint)csocket.RemoteEndPoint;
                    this.clientIPAddress = rep.Address;
                    this.clientPortNo = rep.Port;
                }
            }
            catch (ObjectDisposedException e)
            {
                // Both handled exceptions are logged as warnings and swallowed, so the caller
                // carries on without an error.
                NcLogger.Warning(mb, "[NcNet] クライアント接続情報を記録する前に切断された可能性があります。");
                NcLogger.TraceException(e);
            }
            catch (SocketException e)
            {
                NcLogger.Warning(mb, "[NcNet] クライアント接続情報を記録していときに通信エラーが発生しました。");
                NcLogger.TraceException(e);
            }
        }

        /// <summary>
        /// [J] 制御委譲方式
        /// </summary>
        internal NcControlTransferByServerSide ControlTransferByServerSide { get; set; }

        /// <summary>
        /// [J] セッションIDを取得します。
        /// </summary>
        public Int64 SessionID { get; internal set; }

        /// <summary>
        /// [J] メインセッションIDを取得します。
        /// </summary>
        public Int64 MainSessionID { get; internal set; }

        /// <summary>
        /// [J] 接続時に使用したセッションがメインセッションならば真。サブセッションならば偽。
        /// </summary>
        /// <returns></returns>
        public Boolean IsMainSession()
        {
            // A main session is marked by MainSessionID 0; SetPartnerInfo only assigns a non-zero
            // value, so a partner that sent 0 keeps whatever ID was stored.
            return (MainSessionID == 0L);
        }

        /// <summary>
        /// 処理・命令の実行ステータスを更新する。
        /// </summary>
        /// <param name="prcode">処理コード</param>
        /// <param name="orcode">命令コード</param>
        internal void SetLastRunProcess(int prcode, int orcode)
        {
            // Records the process and order codes of the request just run and bumps RunCount; all
            // three are serialized with the record.
            LastRunProcessCode = prcode;
            LastRunOrderCode = orcode;
            RunCount++;
        }

        /// <summary>
        /// 最後に実行した処理コードを取得する。
        /// </summary>
        public int LastRunProcessCode { get; internal set; }

        /// <summary>
        /// 最後に実行した命令コードを取得する。
        /// </summary>
        public int LastRunOrderCode { get; internal set; }

        /// <summary>
        /// 命令リクエストの処理回数（統計情報）を取得する。
        /// </summary>
        public Int64 RunCount { get; internal set; }

        /// <summary>
        /// [J] クライアント・コンピュータ名を格納する文字列
        /// </summary>
        public string ClientHostName
        {
            get
            {
                // Null is reported as String.Empty, so readers of the property never see null,
                // even before the value is set.
                if (clientHostName == null)
                {
                    return String.Empty;
                }
                return clientHostName;
            }

            set
            {
                clientHostName = value;
            }
        }

        /// <summary>
        /// [J] クライアント・アクセス者を格納する文字列
        /// </summary>
        public string ClientUserName
        {
            get
            {
                if (clientUserName == null)
                {
                    return String.Empty;
                }
                return clientUserName;
            }

            set
            {
                clientUserName = value;
            }
        }

        /// <summary>
        /// [J] クライアント・プログラム名を格納する文字列
        /// </summary>
        public string ClientProgramName
        {
            get
            {
                if (clientProgramName == null)
                {
                    return String.Empty;
                }
                return clientProgramName;
            }

            set
            {
                clientProgramName = value;
            }
        }

        /// <summary>
        /// [J] クライアントのIP番地を取得します。
        /// </summary>
        public IPAddress ClientIPAddress
        {
            get
            {
                return clientIPAddress;
            }
        }

        /// <summary>
        /// [J] クライアントのポート番号を取得します。
        /// </summary>
        public int ClientPortNo
        {
            get
            {
                return clientPortNo;
            }
        }

        /// <summary>
        /// [J] クライアントを一意に識別する番号
        /// </summary>
        public int ClientID
        {
            get
            {
                return clientID;
            }

            set
            {
                clientID = value;
            }
        }

        /// <summary>
        /// [J] 受信したネットワーク・トランスファー・データの量を取得します。
        /// </summary>
        /// <returns>受信したネットワーク・トランスファー・データの量</returns>
        public Int64 GetReceiveTransferDataSize()
        {
            return totalRecvTransDataSize;
        }

        /// <summary>
        /// [J] 送信したネットワーク・トランスファー・データの量を取得します。
        /// </summary>
        /// <returns>送信したネットワーク・トランスファー・データの量</returns>
        public Int64 GetSendTransferDataSize()
        {
            return totalSendTransDataSize;
        }

        /// <summary>
        /// [J] 受信したネットワーク・トランスファー・データの量をカウントアップします。
        /// </summary>
        /// <param name="siz">受信したデータ量</param>
        public void AddQuantityReceiveTransferDataSize(Int64 siz)
        {
            // Once saturated the counter stays at Int64.MaxValue; only ClearInData brings it back
            // to zero.
            if (isOrverFlowOfRecvTtds)
            {
                return;
            }
            // Checks headroom before adding so the sum cannot wrap: with total = Int64.MaxValue -
            // 10 and siz = 20, MaxValue - 20 is below the total, so the total is pinned at
            // MaxValue and the flag set; with siz = 5 the sum fits and is added.
            if ((Int64.MaxValue - siz) < totalRecvTransDataSize)
            {
                totalRecvTransDataSize = Int64.MaxValue;
                isOrverFlowOfRecvTtds = true;
            }
            else
            {
                totalRecvTransDataSize += siz;
            }
        }

        /// <summary>
        /// [J] 送信したネットワーク・トランスファー・データの量をカウントアップします。
        /// </summary>
        /// <param name="siz">送信したデータ量</param>
        public void AddQuantitySendTransferDataSize(Int64 siz)
        {
            // Same saturating scheme as the receive counter, with its own flag.
            if (isOrverFlowOfSendTtds)
            {
                return;
            }
            if ((Int64.MaxValue - siz) < totalSendTransDataSize)
            {
                totalSendTransDataSize = Int64.MaxValue;
                isOrverFlowOfSendTtds = true;
            }
            else
            {
                totalSendTransDataSize += siz;
            }
        }

        /// <summary>
        /// 最後のアクセス時刻を現在時刻に更新する。
        /// </summary>
        public void TickLastAccessTime()
        {
            // Only moves timeLastAccess; GetElapsedTimeFromLastAccessTime measures idle time from
            // this stamp, and no method in this class calls it.
            timeLastAccess = DateTime.Now;
        }

        /// <summary>
        /// 接続開始時刻を取得する。
        /// </summary>
        /// <returns>接続開始時刻</returns>
        public DateTime GetConnectionStartTime()
        {
            return timeConnectionStart;
        }

        /// <summary>
        /// 接続開始時刻からの現在までの経時間を返す。
        /// </summary>
        /// <returns>接続開始時刻からの現在までの経時間(TimeSpan)</returns>
        public TimeSpan GetElapsedTimeFromConnectionStartTime()
        {
            // Uses local time like the stored stamps; after ClearInData the start is
            // DateTime.MaxValue, so the span comes out negative.
            return (DateTime.Now - timeConnectionStart);
        }

        /// <summary>
        /// 最終アクセス時刻を取得する。
        /// </summary>
        /// <returns>最終アクセス時刻</returns>
        public DateTime GetLastAccessTime()
        {
            return timeLastAccess;
        }

        /// <summary>
        /// 切断された時刻を取得する。
        /// </summary>
        /// <returns>切断された時刻</returns>
        public DateTime GetDisconnectedTime()
        {
            return timeDisconnected;
        }

        /// <summary>
        /// クライアント使用域で定義される切断時刻情報に有効な値が格納されている場合に真を返す。
        /// </summary>
        /// <returns>切断時刻情報に有効な値が格納されている場合に真。デフォルト値のままならば偽。</returns>
        public Boolean HasDisconnectedTime()
        {
            // True once State has been set to Disconnected or a deserialized record carried a real
            // time; MaxValue, left by the constructor and ClearInData, means none.
            return (timeDisconnected < DateTime.MaxValue);
        }

        /// <summary>
        /// 最終アクセス時刻からの現在までの経時間を返す。
        /// </summary>
        /// <returns>最終アクセス時刻からの現在までの経時間(TimeSpan)</returns>
        public TimeSpan GetElapsedTimeFromLastAccessTime()
        {
            return (DateTime.Now - timeLastAccess);
        }

        /// <summary>
        ///  切断時時刻からの現在までの経時間を返す。
        /// </summary>
        /// <returns>切断時時刻からの現在までの経時間(TimeSpan)</returns>
        public TimeSpan GetElapsedTimeFromDisconnectedTime()
        {
            // While no disconnect is recorded timeDisconnected is DateTime.MaxValue and the result
            // is a large negative span; HasDisconnectedTime tells the two cases apart.
            return (DateTime.Now - timeDisconnected);
        }

        /// <summary>
        /// Built on the first ToClientInfoString call and never reset, not even by ClearInData, so
        /// later changes to host, address, port, session or client ID do not show in the returned
        /// text.
        /// </summary>
        private String cacheClientInfoString;

        /// <summary>
        /// [J] クライアント情報を表す文字列を返します。
        /// </summary>
        /// <returns>クライアント情報を表す文字列</returns>
        public string ToClientInfoString()
        {
            if (cacheClientInfoString != null)
            {
                return cacheClientInfoString;
            }
            // Layout is host, address, port in parentheses, then $session.client with the client
            // ID in hex; for example session 12 and client ID 255 end in $12.FF.
            cacheClientInfoString =
                StringUtil.Format(
                    "{0} {1}({2}) ${3}.{4:X}",
                    this.clientHostName, this.clientIPAddress.ToString(), this.clientPortNo, this.SessionID, this.clientID
                );
            return cacheClientInfoString;
        }

        /// <summary>
        /// Cached the same way as the client info string: filled on first call and never cleared.
        /// </summary>
        private String cacheConnectionString;

        /// <summary>
        /// [J] クライアント接続情報を表す文字列を返します。
        /// </summary>
        /// <returns>クライアント接続情報を表す文字列</returns>
        public string ToConnectionString()
        {
            if (cacheConnectionString != null)
            {
                return cacheConnectionString;
            }
            if (StringUtil.IsNull(this.clientHostName))
            {
                cacheConnectionString =
                    StringUtil.Format(
                        "{0}({1})",
                        this.clientIPAddress.ToString(), this.clientPortNo
                    );
            }
            else
            {
                cacheConnectionString =
                    StringUtil.Format(
                        "{0}({1})",
                        this.clientHostName, this.clientPortNo
                    );
            }
            return cacheConnectionString;
        }

        /// <summary>
        /// [J] 接続情報を内部ログに記録します。
        /// </summary>
        public void Describe()
        {
            // One trace line with client info, program name or ? when null, state, start and
            // last-access dates with elapsed spans, and an End part only when a disconnect time
            // exists; ToShortDateString prints the date without the time of day.
            NcLogger.Trace(
                MethodBase.GetCurrentMethod(),
                "    {0} \"{1}\" {2} Start={3}({4}), Last={5}({6}){7} IsMainSession={8}",
                this.ToClientInfoString(),
                clientProgramName != null ? clientProgramName : "?",
                this.State,
                timeConnectionStart.ToShortDateString(), this.GetElapsedTimeFromConnectionStartTime().ToString(),
                timeLastAccess.ToShortDateString(), this.GetElapsedTimeFromLastAccessTime().ToString(),
                (timeDisconnected == DateTime.MaxValue) ? "" : StringUtil.Format(", End={0}({1})", timeDisconnected.ToShortDateString(), this.GetElapsedTimeFromDisconnectedTime().ToString()),
                IsMainSession()
            );
        }

        /// <summary>
        /// Internal entry point to ClearInData for code in this assembly.
        /// </summary>
        internal void Clear()
        {
            ClearInData();
        }

        /// <summary>
        /// [J] 全データ要素をクリアする。
        /// </summary>
        protected override void ClearInData()
        {
            // Returns the address, name, counter and time fields to empty values; session IDs, run
            // statistics, the cached display strings and the auto properties are left untouched.
            ccClassification = NcConnectedPartnerClassification.Unknow;
            connectionState = ConnectionState.NotActive;

            this.clientHostName = null;
            this.clientUserName = null;
            this.clientProgramName = null;
            this.clientID = 0;
            this.clientIPAddress = null;
            this.clientPortNo = 0;

            this.tickCountOfLastAccess = 0;
            this.totalSendTransDataSize = 0L;
            this.isOrverFlowOfSendTtds = false;
            this.totalRecvTransDataSize = 0L;
            this.isOrverFlowOfRecvTtds = false;

            // Unlike the constructor, start and last-access times become DateTime.MaxValue rather
            // than now.
            this.timeConnectionStart = DateTime.MaxValue;
            this.timeLastAccess = DateTime.MaxValue;
            this.timeDisconnected = DateTime.MaxValue;
        }

        // Property
        //   Storage
        /// <summary>
        /// [J] データモデルに対応するNe部品名 = "NcConnectedPartnerInfo"
        /// </summary>
        /// <returns>Ne部品クラス名</returns>
        protected override string GetDataModelName()
        {
            return "NcConnectedPartnerInfo";
        }

        // Property
        //   Storage
        /// <summary>
        /// [J] データをシリアライズする。
        /// </summary>
        /// <param name="ms">シリアライズ先ストリーム</param>
        /// <param name="bwriter">シリアライズ用バイナリ・ライタ</param>
        /// <feature>シリアライズ</feature>
        protected sealed override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
        {
            // Leading format byte, read first by DeserializationBytesToData; every field below
            // must keep the same order as the reads there.
            bwriter.Write((byte)1);  // Serialize Version

            // Enums are written as their int values and cast back on reading.
            bwriter.Write(NcBaseData.ConvertToNet((int)ccClassification));
            bwriter.Write(NcBaseData.ConvertToNet((int)connectionState));
            //---
            bwriter.Write(NcBaseData.ConvertToNet(SessionID));
            bwriter.Write(NcBaseData.ConvertToNet(MainSessionID));
            bwriter.Write(NcBaseData.ConvertToNet(LastRunProcessCode));
            bwriter.Write(NcBaseData.ConvertToNet(LastRunOrderCode));
            bwriter.Write(NcBaseData.ConvertToNet(RunCount));
            //---
            WriteString(bwriter, clientHostName);
            WriteString(bwriter, clientUserName);
            WriteString(bwriter, clientProgramName);
            //---
            bwriter.Write(NcBaseData.ConvertToNet(this.clientID));
            //---
            byte[] ipba = this.clientIPAddress.GetAddressBytes();
            // The address goes out as a length prefix followed by its bytes, 4 for IPv4 or 16 for
            // IPv6, so either family round-trips.
            bwriter.Write(NcBaseData.ConvertToNet(ipba.Length));
            bwriter.Write(ipba);
            //---
            bwriter.Write(NcBaseData.ConvertToNet(this.clientPortNo));
            //---
            bwriter.Write(NcBaseData.ConvertToNet(this.timeConnectionStart.ToBinary()));
            bwriter.Write(NcBaseData.ConvertToNet(this.tickCountOfLastAccess));
            // Timestamps are written as DateTime.ToBinary longs and restored with
            // DateTime.FromBinary.
            bwriter.Write(NcBaseData.ConvertToNet(this.timeLastAccess.ToBinary()));
            bwriter.Write(NcBaseData.ConvertToNet(this.timeDisconnected.ToBinary()));
            //---
            bwriter.Write(NcBaseData.ConvertToNet(this.totalSendTransDataSize));
            // Each overflow flag takes one byte: 1 when set, 16 when clear; the reader treats any
            // value other than 1 as clear.
            bwriter.Write((byte)(isOrverFlowOfSendTtds ? 1 : 16));
            bwriter.Write(NcBaseData.ConvertToNet(this.totalRecvTransDataSize));
            bwriter.Write((byte)(isOrverFlowOfRecvTtds ? 1 : 16));
        }

        // Property
        //    Storage
        /// <summary>
        /// [J] データを復元（コピー）する。戻り値を返すものは参照型コピーとする。
        /// </summary>
        /// <param name="ms">逆シリアライズ元ストリーム</param>
        /// <param name="breader">逆シリアライズ用バイナリ・リーダ</param>
        /// <returns>コピー先データ・オブジェクト</returns>
        /// <feature>deepcopy</feature>
        /// <feature>シリアライズ</feature>
        protected sealed override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
        {
            // Fills this instance in place, reading the fields in the order
            // SerializationDataToBytes wrote them, and returns null.
            byte serializerVersion = breader.ReadByte();

            ccClassification = (NcConnectedPartnerClassification)NcBaseData.ConvertFromNet(breader.ReadInt32());
            connectionState = (ConnectionState)NcBaseData.ConvertFromNet(breader.ReadInt32());
            //---
            SessionID = NcBaseData.ConvertFromNet(breader.ReadInt64());
            MainSessionID = NcBaseData.ConvertFromNet(breader.ReadInt64());
            LastRunProcessCode = NcBaseData.ConvertFromNet(breader.ReadInt32());
            LastRunOrderCode = NcBaseData.ConvertFromNet(breader.ReadInt32());
            RunCount = NcBaseData.ConvertFromNet(breader.ReadInt64());
            //---
            this.clientHostName = ReadString(breader, String.Empty);
            this.clientUserName = ReadString(breader, String.Empty);
            this.clientProgramName = ReadString(breader, String.Empty);
            //---
            this.clientID = NcBaseData.ConvertFromNet(breader.ReadInt32());
            //---
            Int32 ipba_size = NcBaseData.ConvertFromNet(breader.ReadInt32());
            // ReadBytes takes the length prefix read just above, so the address is rebuilt from
            // exactly the bytes that were written.
            this.clientIPAddress = new IPAddress(breader.ReadBytes(ipba_size));
            //---
            this.clientPortNo = NcBaseData.ConvertFromNet(breader.ReadInt32());
            //--
            this.timeConnectionStart = DateTime.FromBinary(NcBaseData.ConvertFromNet(breader.ReadInt64()));
            this.tickCountOfLastAccess = NcBaseData.ConvertFromNet(breader.ReadInt32());
            this.timeLastAccess = DateTime.FromBinary(NcBaseData.ConvertFromNet(breader.ReadInt64()));
            // MaxValue survives the ToBinary and FromBinary round trip, so HasDisconnectedTime
            // stays false for a record never disconnected.
            this.timeDisconnected = DateTime.FromBinary(NcBaseData.ConvertFromNet(breader.ReadInt64()));
            //--
            this.totalSendTransDataSize = NcBaseData.ConvertFromNet(breader.ReadInt64());
            // Only a byte of 1 restores the flag as set.
            this.isOrverFlowOfSendTtds = (breader.ReadByte() == 1);
            this.totalRecvTransDataSize = NcBaseData.ConvertFromNet(breader.ReadInt64());
            this.isOrverFlowOfRecvTtds = (breader.ReadByte() == 1);
            //--
            return null;
        }

        // Property
        //    Storage
        /// <summary>
        /// [J] 直列化後のデータサイズを概算する
        /// </summary>
        /// <returns>直列化後のデータサイズ</returns>
        /// <feature>シリアライズ</feature>
        protected sealed override int GetGuessDataLengthOfSerialization()
        {
            // Fixed size estimate for serialization; the real length varies with the three name
            // strings.
            return 1024;
        }

        /// <summary>
        /// 自分自身の接続情報から、クライアントした時に送信するリクエスト・データを作成する。
        /// </summary>
        /// <param name="sid">セッションID</param>
        /// <param name="msid">メインセッションID</param>
        /// <param name="usname">ログイン名</param>
        /// <param name="cid">クライアントID</param>
        /// <returns>クライアントして送信するリクエスト・データ。</returns>
        internal static NcStringDictionaryData GetMyPartnerInfo(Int64 sid, Int64 msid, string usname, int cid)
        {
            // Builds the dictionary a client sends about itself; its keys must match those
            // SetPartnerInfo reads.
            NcStringDictionaryData pinfo = new NcStringDictionaryData();
            pinfo.Add("SessionID", sid.ToString());
            pinfo.Add("MainSessionID", msid.ToString());
            // Host name and program name come from the local machine and environment, not from the
            // arguments.
            pinfo.Add("ClientHostName", OsInformation.GetComputerName());
            // A login name that StringUtil.IsNotNull rejects is sent as an empty string.
            pinfo.Add("ClientUserName", StringUtil.IsNotNull(usname) ? usname : string.Empty);
            pinfo.Add("ClientProgramName", NcEnvironment.AppProgramName);
            pinfo.Add("ClientID", cid.ToString());

            // The first true component flag decides the classification, tested in the order agent,
            // console, server, else Other; the enum travels as its int value in text.
            if (NcManager.IsRunAgentComponent)
            {
                pinfo.Add("Classification", ((int)NcConnectedPartnerClassification.Agent).ToString());
            }
            else if (NcManager.IsRunConsoleComponent)
            {
                pinfo.Add("Classification", ((int)NcConnectedPartnerClassification.Console).ToString());
            }
            else if (NcManager.IsRunServerComponent)
            {
                pinfo.Add("Classification", ((int)NcConnectedPartnerClassification.Server).ToString());
            }
            else
            {
                pinfo.Add("Classification", ((int)NcConnectedPartnerClassification.Other).ToString());
            }

            return pinfo;
        }

        /// <summary>
        /// 接続情報を格納する辞書型配列にある値を、接続情報(NcConnectedPartnerInfo)に設定する。
        /// </summary>
        /// <param name="sdDt">辞書型配列</param>
        /// <param name="cpinfo">接続情報</param>
        internal static void SetPartnerInfo(NcStringDictionaryData sdDt, NcConnectedPartnerInfo cpinfo)
        {
            // Applies a dictionary built by GetMyPartnerInfo to an existing record, whose
            // SessionID must already be set.
            MethodBase mb = MethodBase.GetCurrentMethod();

            // *** Server側では、送られたセッションＩＤと、クライアントのセッションＩＤが同じことをチェックする。
            Int64 sid = sdDt.GetValueAsLong("SessionID", 0);
            NcLogger.Trace(mb, "接続クライアント情報：{0}, {1}", cpinfo.SessionID, sid);
            // A missing SessionID key reads as 0, so it passes only when the stored SessionID is
            // also 0; any mismatch throws before a field is changed.
            if (sdDt.GetValueAsLong("SessionID", 0) != cpinfo.SessionID)
            {
                throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1123"));
            }

            Int64 msid = sdDt.GetValueAsLong("MainSessionID", 0);
            // A main session sends 0 and leaves MainSessionID as it was; a sub-session sends the
            // ID of its main session.
            if (msid != 0L)
            {
                cpinfo.MainSessionID = msid;
            }
            // Names are stored as GetValue returns them; the property getters later map null to
            // empty.
            cpinfo.ClientHostName = sdDt.GetValue("ClientHostName");
            cpinfo.ClientUserName = sdDt.GetValue("ClientUserName");
            cpinfo.ClientProgramName = sdDt.GetValue("ClientProgramName");
            cpinfo.ClientID = sdDt.GetValueAsInt("ClientID", 0);

            // Assigned to the field directly; a missing key yields Unknow, and the received int is
            // cast with no range check.
            cpinfo.ccClassification = (NcConnectedPartnerClassification)sdDt.GetValueAsInt("Classification", (int)NcConnectedPartnerClassification.Unknow);
            NcLogger.Trace(mb, "接続クライアント：{0}, {1}, Host={2}, User={3}, Pgm={4}, ClientID={5}", cpinfo.SessionID, cpinfo.ccClassification, cpinfo.ClientHostName, cpinfo.ClientUserName, cpinfo.ClientProgramName, cpinfo.ClientID);
        }

        /// <summary>
        /// 接続状態を表す値
        /// </summary>
        public enum ConnectionState
        {
            /// <summary>初期化時の状態</summary>
            NotActive = 0,
            /// <summary>接続中</summary>
            Connected = 1,
            /// <summary>切断（接続が失われている）</summary>
            Disconnected = 8,
            /// <summary>切断（接続が失われている状態がクローズアウトされた）</summary>
            Closed = 9
        }

    }

}
