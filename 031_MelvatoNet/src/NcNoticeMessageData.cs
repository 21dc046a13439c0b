using System;
using System.IO;
using Melvato.Common;

namespace Melvato.Net
{
  /// <summary>
  /// イベント通知データ。発生したイベントのクラス名と通知メッセージをもつ。
  /// 受信側はクラス名からイベントを生成して NcEventManager に通知する。
  /// </summary>
  public class NcNoticeMessageData : NcBaseData
  {
    protected override string GetDataModelName()
    {
      return "NcNoticeMessageData";
    }

    protected override void ClearInData()
    {
      NoticeEventClassName = null;
      NoticeMessage = null;
    }

    protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
    {
      bwriter.Write((byte)0);  // ID
      WriteString(bwriter, NoticeEventClassName);
      WriteBool(bwriter, NoticeMessage != null);
      if (NoticeMessage != null)
      {
        bwriter.Write(ConvertToNet((int)NoticeMessage.Level));
        bwriter.Write(ConvertToNet(NoticeMessage.NoticeID));
        WriteString(bwriter, NoticeMessage.SourceFunction);
        WriteString(bwriter, NoticeMessage.SourceName);
        bwriter.Write(ConvertToNet(NoticeMessage.SendMachineID));
        WriteString(bwriter, NoticeMessage.SendComputer);
        bwriter.Write(ConvertToNet((int)NoticeMessage.SenderKind));
        WriteDate(bwriter, NoticeMessage.OutbreakDate);
        WriteString(bwriter, NoticeMessage.Message);
      }
      bwriter.Write((byte)255);  // 終端コード
    }

    protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
    {
      breader.ReadByte();  // ID
      NoticeEventClassName = ReadString(breader, null);
      if (ReadBool(breader))
      {
        NcNoticeMessage nm = new NcNoticeMessage();
        nm.Level = (NcNoticeMessage.NoticeLevel)ConvertFromNet(breader.ReadInt32());
        nm.NoticeID = ConvertFromNet(breader.ReadInt32());
        nm.SourceFunction = ReadString(breader, null);
        nm.SourceName = ReadString(breader, null);
        nm.SendMachineID = ConvertFromNet(breader.ReadInt32());
        nm.SendComputer = ReadString(breader, null);
        nm.SenderKind = (NcNoticeMessage.Sender)ConvertFromNet(breader.ReadInt32());
        nm.OutbreakDate = ReadDate(breader);
        nm.Message = ReadString(breader, null);
        NoticeMessage = nm;
      }
      else
      {
        NoticeMessage = null;
      }
      breader.ReadByte();  // 終端コード
      return null;
    }

    protected override int GetGuessDataLengthOfSerialization()
    {
      int size = 1 + 4 + 1 + 1 + ((NoticeEventClassName == null) ? 0 : NoticeEventClassName.Length * 2);
      if (NoticeMessage != null)
      {
        size += 4 * 4 + 8 + 4 * 4 + ((NoticeMessage.Message == null) ? 0 : NoticeMessage.Message.Length * 2) + 64;
      }
      return size;
    }

    public NcNoticeMessageData()
    {
    }

    /// <summary>
    /// 発生したイベントと通知メッセージから作成する
    /// </summary>
    public NcNoticeMessageData(NeEvent ev, NcNoticeMessage message)
    {
      NoticeEventClassName = (ev == null) ? null : ev.GetType().FullName;
      NoticeMessage = message;
    }

    /// <summary>イベントクラスの完全修飾名</summary>
    public string NoticeEventClassName { get; set; }

    /// <summary>通知メッセージ</summary>
    public NcNoticeMessage NoticeMessage { get; set; }
  }
}
