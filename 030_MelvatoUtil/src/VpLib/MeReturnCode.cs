/*
 * Maps numeric status words to named PT_STATUS results, backed by uint so a raw 32-bit status
 * casts straight to a member. Values are sparse: zero is success, small numbers are general
 * errors, 0x400 stands alone, and a second block starts at 0x800. A cast from an unlisted number
 * still compiles and yields an unnamed value, for which Enum.IsDefined returns false.
 */
namespace Melvato.Util.VpLib
{
    public enum MeReturnCode : uint
    {
        /// <summary>
        /// Also default(MeReturnCode), so an unassigned field of this type reads as success.
        /// </summary>
        PT_STATUS_SUCCESS                   = 0,
        PT_STATUS_INTERNAL_ERROR            = 1,
        PT_STATUS_NOT_READY                 = 2,
        PT_STATUS_INVALID_PT_MODE           = 3,
        /// <summary>
        /// Numbering skips 4 to 11, 13, 14 and more, so the low block is not contiguous and no
        /// range can be assumed from it.
        /// </summary>
        PT_STATUS_INVALID_NAME              = 12,
        PT_STATUS_INVALID_BYTE_COUNT        = 15,
        PT_STATUS_NOT_PERMITTED             = 16,
        PT_STATUS_MAX_LIMIT_REACHED         = 23,
        PT_STATUS_INVALID_AUTH_TYPE         = 24,
        PT_STATUS_AUTHENTICATION_FAILURE    = 25,
        PT_STATUS_INVALID_DHCP_MODE         = 26,
        PT_STATUS_INVALID_IP_ADDRESS        = 27,
        PT_STATUS_INVALID_DOMAIN_NAME       = 28,
        PT_STATUS_INVALID_PROVISIONING_STATE= 32,
        PT_STATUS_INVALID_TIME              = 34,
        PT_STATUS_INVALID_INDEX             = 35,
        PT_STATUS_INVALID_PARAMETER         = 36,
        PT_STATUS_INVALID_NETMASK           = 37,
        PT_STATUS_FLASH_WRITE_LIMIT_EXCEEDED= 38,
        PT_STATUS_DISABLED_BY_POLICY        = 0x400,

        // ME Subsystem Network Interface Base
        PT_STATUS_NETWORK_IF_ERROR_BASE        = 0x800,
        /// <summary>
        /// Codes here are the 0x800 base plus an offset, e.g. 0x801 = 2048 + 1 = 2049; offsets
        /// 0x17, 0x19 and 0x1A have no member.
        /// </summary>
        PT_STATUS_UNSUPPORTED_OEM_NUMBER       = 0x801,
        PT_STATUS_UNSUPPORTED_BOOT_OPTION      = 0x802,
        PT_STATUS_INVALID_COMMAND              = 0x803,
        PT_STATUS_INVALID_SPECIAL_COMMAND      = 0x804,
        PT_STATUS_INVALID_HANDLE               = 0x805,
        PT_STATUS_INVALID_PASSWORD             = 0x806,
        PT_STATUS_INVALID_REALM                = 0x807,
        PT_STATUS_STORAGE_ACL_ENTRY_IN_USE     = 0x808,
        PT_STATUS_DATA_MISSING                 = 0x809,
        PT_STATUS_DUPLICATE                    = 0x80A,
        PT_STATUS_EVENTLOG_FROZEN              = 0x80B,
        PT_STATUS_PKI_MISSING_KEYS             = 0x80C,
        PT_STATUS_PKI_GENERATING_KEYS          = 0x80D,
        PT_STATUS_INVALID_KEY                  = 0x80E,
        PT_STATUS_INVALID_CERT                 = 0x80F,
        PT_STATUS_CERT_KEY_NOT_MATCH           = 0x810,
        PT_STATUS_MAX_KERB_DOMAIN_REACHED      = 0x811,
        PT_STATUS_UNSUPPORTED                  = 0x812,
        PT_STATUS_INVALID_PRIORITY             = 0x813,
        PT_STATUS_NOT_FOUND                    = 0x814,
        PT_STATUS_INVALID_CREDENTIALS          = 0x815,
        PT_STATUS_INVALID_PASSPHRASE           = 0x816,
        PT_STATUS_NO_ASSOCIATION               = 0x818,
        PT_STATUS_AUDIT_FAIL                   = 0x81B,
        PT_STATUS_BLOCKING_COMPONENT           = 0x81C,
    }
}
