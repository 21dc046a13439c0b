/*
 * Exposes TLS protocol values as constants under the framework's own namespaces, each simply
 * aliasing the matching enum member.
 */
namespace System.Net
{
    /// <summary>
    /// SecurityProtocolTypeの定数定義
    /// </summary>
    public static class SecurityProtocolTypeExtensions
    {
        public const SecurityProtocolType Tls12 = SecurityProtocolType.Tls12;
        public const SecurityProtocolType Tls11 = SecurityProtocolType.Tls11;
        /// <summary>
        /// SystemDefault leaves the protocol choice to the operating system.
        /// </summary>
        public const SecurityProtocolType SystemDefault = SecurityProtocolType.SystemDefault;
    }
}

namespace System.Security.Authentication
{
    /// <summary>
    /// SslProtocolsの定数定義
    /// </summary>
    public static class SslProtocolsExtensions
    {
        public const SslProtocols Tls12 = SslProtocols.Tls12;
        public const SslProtocols Tls11 = SslProtocols.Tls11;
    }
}
