using System.Collections.Generic;
using System.Data;
using BulkManager.Core.DAL;

/// <summary> The database executor interface. </summary>
internal interface IDbExecutor
{
    /// <summary> The ExecuteNonQuery. </summary>
    /// <param name="sql"> The sql. </param>
    /// <param name="parameters"> The parameters. </param>
    void ExecuteNonQuery(string sql, IEnumerable<DbParameter> parameters);

    /// <summary> The ExecuteScalar. </summary>
    /// <param name="sql"> The sql. </param>
    /// <param name="parameters"> The parameters. </param>
    /// <typeparam name="T"> </typeparam>
    /// <returns> The {T}. </returns>
    T ExecuteScalar<T>(string sql, IEnumerable<DbParameter> parameters);

    /// <summary> The GetData. </summary>
    /// <param name="sql"> The sql. </param>
    /// <param name="parameters"> The parameters. </param>
    /// <returns> The <see cref="IDataReader"/>. </returns>
    IDataReader GetData(string sql, IEnumerable<DbParameter> parameters);
}
