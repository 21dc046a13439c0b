/*
 * Defines the device usage log payloads: two request wrappers of identical shape,
 * InsUseInfoRequestData and UpdUseInfoRequestData, each holding a list of UseLogInfoData entries
 * that give the device id, status number, usage start and end times and user info. Unlike the
 * license update request, neither wrapper creates its list, so UseLogList stays null until a
 * caller assigns one.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //--UseLogInfoData.cs
    //-------------------------------------------------------------------------
    //--機器利用ログ情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器利用ログ情報用
    /// </summary>
    public class InsUseInfoRequestData
    {        

        /// <summary>
        /// Same element name and HasChild flag as the wrapper below, so both requests serialize
        /// their list the same way.
        /// </summary>
        [RequestXmlAttribute("use_log_list", HasChild = true)]
        public List<UseLogInfoData> UseLogList { set; get; }
    }
    


    //--UseLogInfoData.cs
    //-------------------------------------------------------------------------
    //--機器利用ログ情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器利用ログ情報用
    /// </summary>
    public class UpdUseInfoRequestData
    {
        /// <summary>
        /// Assign a list before adding entries; there is no constructor to create one.
        /// </summary>
        [RequestXmlAttribute("use_log_list", HasChild = true)]
        public List<UseLogInfoData> UseLogList { set; get; }
    }


    //--UseLogInfoData.cs
    //-------------------------------------------------------------------------
    //--機器利用ログ情報用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器利用ログ情報用
    /// </summary>
    public class UseLogInfoData
    {
        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 機器利用ステータス番号(CMN_NO_MC_USE_STATUS)
        /// </summary>
        public int StatusNo { get; set; }

        /// <summary>
        /// 利用者利用開始日日時
        /// </summary>
        public DateTime UseStartDate { get; set; }

        /// <summary>
        /// 利用者利用終了日日時
        /// </summary>
        public DateTime UseEndDate { get; set; }
        
        /// <summary>
        /// 利用者名称
        /// </summary>
        public string UserInfo { get; set; }
    }


}
