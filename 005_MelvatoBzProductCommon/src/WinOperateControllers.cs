/*
 * Shared definitions for Windows account and device operations: indexes into lock, delete and wipe
 * state data, BitLocker-style key protector kinds, bit flags for user account properties, and the
 * interface through which callers lock, unlock, delete, wipe and manage local users.
 */
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

namespace Melvato.BzProduct.Common
{
    #region definitions

    /// <summary>
    /// Indexes 0 to 15 run in three groups of four (state, report state, type, date) for lock,
    /// delete and wipe, followed by four further saved values.
    /// </summary>
    public enum LockDatPropertyIndex  : int
    {
        LockState = 0,
        LockReportState = 1,
        LockType = 2,
        LockedDate = 3,

        DeleteState = 4,
        DeleteReportState = 5,
        DeleteType = 6,
        DeletedDate = 7,

        WipeState = 8,
        WipeReportState = 9,
        WipeType = 10,
        WipedDate = 11,

        ReleaseUserName = 12,
        IsAddedAdminUser = 13,
        SaveCachedLogonsCount = 14,
        SaveLockoutDuration = 15
    }

    #endregion

    /// <summary>
    /// Only ExternalKey is given a value, so the rest count up from 0: TPM is 2 and Password is 6.
    /// </summary>
    public enum KeyProtectorsType : int
    {
        ExternalKey = 0,
        Certificate,
        TPM,
        TPMAndStartupKey,
        TPMAndPIN,
        TPMAndPINAndStartupKey,
        Password,
        Identity
    }

    /// <summary>
    /// Values combine bitwise, so a disabled normal account is ACCOUNTDISABLE | NORMAL_ACCOUNT,
    /// which is 0x0202; 0x0004 and 0x0400 are not defined.
    /// </summary>
    [FlagsAttribute]
    public enum UserFlags : int
    {
        SCRIPT = 0x0001,
        ACCOUNTDISABLE = 0x0002,
        HOMEDIR_REQUIRED = 0x0008,
        LOCKOUT = 0x0010,
        PASSWD_NOTREQD = 0x0020,
        PASSWD_CANT_CHANGE = 0x0040,
        ENCRYPTED_TEXT_PWD_ALLOWED = 0x0080,
        TEMP_DUPLICATE_ACCOUNT = 0x0100,
        NORMAL_ACCOUNT = 0x0200,
        INTERDOMAIN_TRUST_ACCOUNT = 0x0800,
        WORKSTATION_TRUST_ACCOUNT = 0x1000,
        SERVER_TRUST_ACCOUNT = 0x2000,
        DONT_EXPIRE_PASSWORD = 0x10000,
        MNS_LOGON_ACCOUNT = 0x20000,
        SMARTCARD_REQUIRED = 0x40000,
        TRUSTED_FOR_DELEGATION = 0x80000,
        NOT_DELEGATED = 0x100000,
        USE_DES_KEY_ONLY = 0x200000,
        DONT_REQ_PREAUTH = 0x400000,
        PASSWORD_EXPIRED = 0x800000,
        TRUSTED_TO_AUTH_FOR_DELEGATION = 0x1000000,
    }

    /// <summary>
    /// Methods that can fail report detail through the ref lastError string as well as their return
    /// value.
    /// </summary>
    public interface IWindowsOperateController
    {
        string[] Lockout(ref string lastError, params string[] user);

        int Unlock(ref string lastError, params string[] user);

        int Delete(Stream outputStream, ref List<string> resultList, ref string lastError, params string[] paths);
        
        int Wipe(ref string lastError);

        string[] GetAllUserName();

        List<OrderedDictionary> GetUserProperties(params string[] users);

        int AddUser(string userName, string password, bool forceChangePassword);

        /// <summary>
        /// Same as the overload above, with added group names passed as params.
        /// </summary>
        int AddUser(string userName, string password, bool forceChangePassword , params string[] groups);
    }
}
