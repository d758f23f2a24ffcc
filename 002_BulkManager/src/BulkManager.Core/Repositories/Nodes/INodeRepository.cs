using BulkManager.Core.Repositories.Nodes;

/// <summary> The NodeRepository interface. </summary>
internal interface INodeRepository
{
    /// <summary> The exists. </summary>
    /// <param name="nodeId"> The node id. </param>
    /// <returns> The <see cref="bool"/>. </returns>
    bool NodeExists(int nodeId);

    /// <summary> The exists. </summary>
    /// <param name="dictionaryItemId"> The dictionary ItemId. </param>
    /// <returns> The <see cref="bool"/>. </returns>
    bool DictionaryExists(int dictionaryItemId);

    /// <summary> The MemberGroupCount. </summary>
    /// <param name="nodeId"> The node id. </param>
    /// <returns> The <see cref="int"/>. </returns>
    int MemberGroupCount(int nodeId);

    /// <summary> The get path by node id. </summary>
    /// <param name="nodeId"> The node id. </param>
    /// <returns> The <see cref="string"/>. </returns>
    string GetPathByNodeId(int nodeId);

    /// <summary>
    /// The get publish state.
    /// </summary>
    /// <param name="nodeId">The node Id.</param>
    /// <returns>The publish state description.</returns>
    string GetPublishStateDescription(int nodeId);

    /// <summary>
    /// The get node name.
    /// </summary>
    /// <param name="nodeId">The node Id.</param>
    /// <returns> The node name.</returns>
    string GetNodeName(int nodeId);

    /// <summary>
    /// Gets the node type by node id in the database.
    /// </summary>
    /// <param name="nodeId">The node id.</param>
    /// <returns> The <see cref="NodeTypeInfo"/> value . </returns>
    NodeTypeInfo GetNodeType(int nodeId);
}
