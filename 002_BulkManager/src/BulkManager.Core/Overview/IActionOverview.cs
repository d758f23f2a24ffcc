namespace BulkManager.Core.Overview
{
    /// <summary> The ActionOverview interface. </summary>
    public interface IActionOverview
    {
        /// <summary> Executes the action.</summary>
        /// <param name="selectedAction"> The selected action. </param>
        void ActionButtonClicked(string selectedAction);
    }
}
