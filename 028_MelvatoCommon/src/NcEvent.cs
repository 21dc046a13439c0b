/*
 * Declares a callback that takes an NcEventArgs and returns nothing.
 */
using System.Security.Permissions;

namespace Melvato.Common
{
    public delegate void NcEventHandler(NcEventArgs args);
}
