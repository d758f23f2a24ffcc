/*
 * Declares a repository that derives from SingleTon and implements IQueryParameterRepository but
 * adds only a parameterless constructor.
 */
using BulkManager.Core.BaseTypes;
using BulkManager.Core.Extensions;
using Newtonsoft.Json;
using PackageGarden.Licensing;
using Umbraco.Core;

namespace BulkManager.Core.Repositories.QueryParameters
{
    public class QueryParameterRepository : SingleTon<QueryParameterRepository>, IQueryParameterRepository
    {
        public QueryParameterRepository() { }
    }
}
