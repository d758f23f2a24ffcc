namespace BulkManager.Core.Repositories.Nodes
{
    /// <summary> The node type info. </summary>
    public enum NodeTypeInfo
    {
        /// <summary> The Content. </summary>
        Content, 

        /// <summary> The Media. </summary>
        Media, 

        /// <summary> The Member. </summary>
        Member,

        /// <summary> The unknown. </summary>
        UnKnown
    }
}
