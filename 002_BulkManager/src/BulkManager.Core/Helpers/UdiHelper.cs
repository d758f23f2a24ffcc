using System;
using System.Linq;
using BulkManager.Extensions.Extensions;

namespace BulkManager.Core.Helpers
{
    public class UdiHelper
    {
        public static string ToUID(string uidType, Guid uniqueNodeId)
        {
            // An empty Guid gives null instead of a UDI.
            if (uniqueNodeId != Guid.Empty)
                return string.Format("umb://{0}/{1}", uidType, uniqueNodeId.AsString().Replace("-", String.Empty));
            return null;
        }

        public static bool IsUdi(string umbracoId)
        {
            if (!string.IsNullOrWhiteSpace(umbracoId) &&
                umbracoId.StartsWith("umb://", StringComparison.CurrentCultureIgnoreCase))
            {
                string udi = umbracoId.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                // Only the length of the last '/'-separated segment is checked, not its
                // characters, so TryParse below can still fail.
                if (udi != null && udi.Length == 32)
                {
                    return true;
                }
            }

            return false;
        }

        public static Guid GetGUIDFromUDI(string udi)
        {
            Guid uid = Guid.Empty;

            if (IsUdi(udi))
            {
                string uidString = udi.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                // Dashes go back in at the 8-4-4-4-12 boundaries; if parsing fails, uid is
                // Guid.Empty.
                Guid.TryParse($"{uidString.Substring(0, 8)}-{uidString.Substring(8, 4)}-{uidString.Substring(12, 4)}-{uidString.Substring(16, 4)}-{uidString.Substring(20, 12)}", out uid);
            }

            return uid;
        }
    }
}
