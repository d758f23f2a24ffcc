/*
 * Reports member lockout and approval support; both checks return true unconditionally.
 */
using Umbraco.Core.Models;

namespace BulkManager.Core.Helpers.UmbracoHelpers
{
    public static class MemberHelper
    {
        public static bool SupportsLockout()
        {
            return true;
        }

        public static bool SupportsApprove()
        {
            return true;
        }
    }
}
