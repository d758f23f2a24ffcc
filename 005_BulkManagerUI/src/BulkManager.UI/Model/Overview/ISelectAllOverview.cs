using Newtonsoft.Json;

namespace BulkManager.UI.Model.Overview
{
    /// <summary>
    /// Overview models implementing this carry one select-all flag.
    /// </summary>
    public interface ISelectAllOverview
    {
        [JsonProperty("selectAll")]
        bool SelectAll { get; set; }
    }
}
