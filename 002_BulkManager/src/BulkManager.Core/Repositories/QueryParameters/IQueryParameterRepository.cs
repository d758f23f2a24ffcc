namespace BulkManager.Core.Repositories.QueryParameters
{
    /// <summary> The QueryParameterRepository interface. </summary>
    public interface IQueryParameterRepository
    {
    }
}
