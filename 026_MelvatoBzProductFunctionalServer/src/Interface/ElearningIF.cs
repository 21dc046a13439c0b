using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Elearning;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// ITPN連携資料取得API実行クラス
    /// </summary>
    public class ElearningIF : BzBaseServerIF
    {
        /// <summary>
        /// ファイルタイプ
        /// </summary>
        public enum FileClass
        {
            /// <summary>ファイルタイプ：MELRIRA</summary>
            FILE_MELRIRA = 0,
            /// <summary>ファイルタイプ:LMS</summary>
            FILE_LMS = 1,
            // Other spellings used by callers.
            MELRIRA = FILE_MELRIRA,
            LMS = FILE_LMS
        };
        /// <summary>
        /// サーバ機能名
        /// </summary>
        const string FUNCTION_NAME = "elearning";

        /// <summary>
        /// 資料ファイルダウンロード
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <param name="management_id">管理ID</param>
        /// <param name="file_path">ファイルパス</param>
        /// <returns>
        /// Download Successful Or not    
        /// </returns>
        public BzResponse GetCourseManagementFile(FileClass type, int management_id,string file_path)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            // The enum is sent as its number: 0 for MELRIRA and 1 for LMS. Changing the enum values
            // changes what the server receives.
            reqDic.Add("type", (int)type);
            reqDic.Add("learning_management_id", management_id); 

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_LEARNING_INFO_FILE";
            ServerRequestArgument.RequestDic = reqDic;
            // The file is written to file_path. No ResponseDataType is set because the body is the
            // file itself.
            return HttpDownload(ServerRequestArgument,file_path);
        }

        /// <summary>
        /// 計画済みログ送信
        /// </summary>
        /// <param name="file_path">LOG path</param>
        /// <returns>
        /// Upload Successful Or not    
        /// </returns>
        public BzResponse UploadAccumulationLog(string file_path)
        {
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPLOAD_ACCUMULATION_LOG";
            List<string> lContents = new List<string>();
            // The upload list holds exactly one path, the single log file.
            lContents.Add(file_path);
            return HttpUpload(ServerRequestArgument, lContents);
        }

        /// <summary>
        /// 学習状態更新
        /// </summary>
        /// <param name="request">学習状態REQUEST情報</param>
        /// <returns>
        /// </returns>
        public BzResponse UpdLearningState(LearningStateInfoRequestData request)
        {
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_LEARNING_STATE";
            ServerRequestArgument.RequestData = request;
            // NONE_DATA means success carries no data to read back.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }
    }
    
}
