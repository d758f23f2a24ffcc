/*
 * Stores and loads saved search states in the BulkManagerState table. A StateModel is written as
 * JSON, then that JSON string is binary-serialized and Base64-encoded with a length prefix. The
 * result goes into the State column, beside separate Id, Name, ProviderId, BindDataOnLoad and
 * UserId columns. Reading reverses this chain, and deserialization is limited to string payloads.
 * PersistState looks up the Id first and then updates or inserts. GetStateItems overwrites key
 * fields with the column values, while InitializeState returns the model exactly as stored in the
 * JSON.
 */
namespace BulkManager.Core.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using BulkManager.Core.BaseTypes;
    using BulkManager.Core.DAL;
    using BulkManager.Core.Extensions;
    using BulkManager.Core.Models;
    using BulkManager.Extensions.Extensions;

    using Newtonsoft.Json;

    /// <summary>
    /// The state helper class.
    /// </summary>
    public class StateHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateHelper"/> class.
        /// </summary>
        public StateHelper()
        {
        }

        /// <summary>
        /// The persist state.
        /// </summary>
        /// <param name="stateOptions">
        /// The state options.
        /// </param>
        public static void PersistState(StateModel stateOptions)
        {
            // Only a string ever reaches the binary formatter here, which is the one type the
            // reading side's binder accepts.
            var settings = SerializeBase64(JsonConvert.SerializeObject(stateOptions));

            // The existence check runs as a separate query before the write. The UPDATE leaves
            // ProviderId as it was first inserted: @providerId is supplied for both statements,
            // but only the INSERT refers to it.
            var query = Exists(stateOptions)
                            ? "Update BulkManagerState Set Name = @name, BindDataOnLoad = @bindDataOnLoad, UserId = @userId, State = @state WHERE Id = @id"
                            : "INSERT INTO BulkManagerState(Id, Name, ProviderId, BindDataOnLoad, UserId, State) VALUES(@id, @name, @providerId, @bindDataOnLoad, @userId, @state)";

            var parameters = new List<DbParameter>
                                 {
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@id", stateOptions.Id),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@name", stateOptions.Name),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@providerId", stateOptions.ProviderId),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@bindDataOnLoad", stateOptions.BindDataOnLoad),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@userId", stateOptions.UserId),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@state", settings)
                                 };

            SingleTon<DBProviderFactory>.Instance.ExecuteNonQuery(query, parameters);
        }

        /// <summary>
        /// The get state items.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="StateModel"/>.
        /// </returns>
        public static StateModel InitializeState(Guid id)
        {
            var query = "SELECT * FROM BulkManagerState WHERE Id = @id";

            using (IDataReader reader = SingleTon<DBProviderFactory>.Instance.GetData(query, SingleTon<DBProviderFactory>.Instance.CreateParameter("@id", id)))
            {
                // Only the first matching row is read. When no row matches, control falls through
                // to return null.
                if (reader.Read())
                {
                    // Unlike GetStateItems, column values are not copied onto the deserialized
                    // model here.
                    return
                        JsonConvert.DeserializeObject<StateModel>(DeserializeBase64(reader.GetString("State")).AsString());
                }
            }

            return null;
        }

        /// <summary>
        /// The delete.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        public static void Delete(Guid id)
        {
            // An Id with no row simply deletes nothing.
            var query = "DELETE FROM BulkManagerState WHERE Id = @id";

            var parameters = new List<DbParameter>
                                 {
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@id", id)
                                 };
            SingleTon<DBProviderFactory>.Instance.ExecuteNonQuery(query, parameters);
        }

        /// <summary>
        /// The get state items.
        /// </summary>
        /// <param name="providerId">
        /// The provider id.
        /// </param>
        /// <returns>
        /// The <see cref="StateModel"/>.
        /// </returns>
        public static bool HasStateItems(string providerId, int userId)
        {
            // Loads and deserializes every matching state just to count them, so the same per-user
            // filter applies. The result is true only when at least one state is visible to this
            // user.
            return GetStateItems(providerId, userId).Count > 0;
        }

        /// <summary>
        /// The get state items.
        /// </summary>
        /// <param name="providerId">
        /// The provider id.
        /// </param>
        /// <returns>
        /// The <see cref="StateModel"/>.
        /// </returns>
        public static List<StateModel> GetStateItems(string providerId, int userId)
        {
            var states = new List<StateModel>();

            // Rows are selected by provider only; the per-user restriction is applied in code
            // after each row is read.
            var query = "SELECT * FROM BulkManagerState Where ProviderId = @providerId";

            var parameters = new List<DbParameter>
                                 {
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter(
                                         "@providerId", 
                                         providerId),
                                     SingleTon<DBProviderFactory>.Instance.CreateParameter("@userId", userId),
                                 };

            using (IDataReader reader = SingleTon<DBProviderFactory>.Instance.GetData(query, parameters))
            {
                while (reader.Read())
                {
                    // If a State value decodes to anything other than a string, the binder throws,
                    // and that stops the whole listing.
                    var state =
                        JsonConvert.DeserializeObject<StateModel>(DeserializeBase64(reader.GetString("State")).AsString());

                    // The column values take precedence over the same fields inside the stored
                    // JSON.
                    state.Id = reader.GetGuid("Id");
                    state.Name = reader.GetString("Name");
                    state.ProviderId = reader.GetString("ProviderId");
                    state.BindDataOnLoad = reader.GetBoolean("BindDataOnLoad");
                    state.UserId = reader.GetInt("UserId");

                    // a search saved "only for me" is listed for the user who saved it alone
                    if (!state.ThisUser || state.UserId == userId)
                    {
                        states.Add(state);
                    }
                }
            }

            return states;
        }

        /// <summary>
        /// The exists.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool Exists(StateModel state)
        {
            var query = "SELECT COUNT(*) FROM BulkManagerState Where Id = @id";

            var parameters = new List<DbParameter> { SingleTon<DBProviderFactory>.Instance.CreateParameter("@id", state.Id) };

            // Any count above zero means a row with this Id already exists.
            return SingleTon<DBProviderFactory>.Instance.ExecuteScalar<int>(query, parameters) > 0;
        }

        /// <summary>
        /// The serialize base 64.
        /// </summary>
        /// <param name="o">
        /// The o.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string SerializeBase64(object o)
        {
            var memoryStream = new System.IO.MemoryStream();
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, o);
            // The stream's length is used rather than the buffer's, because GetBuffer returns the
            // whole internal array, which can be longer than the bytes written. If 27 bytes were
            // written, the result is "27:" followed by the Base64 of exactly those 27 bytes.
            var length = memoryStream.Length;
            var buffer = memoryStream.GetBuffer();
            return length + ":" + Convert.ToBase64String(buffer, 0, (int)length, System.Base64FormattingOptions.None);
        }

        /// <summary>
        /// The deserialize base 64.
        /// </summary>
        /// <param name="s">
        /// The s.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public static object DeserializeBase64(string s)
        {
            // Splits at the first colon: the part before it is the byte count, the rest is Base64.
            // A string with no colon gives index -1, and Substring then throws.
            var separatorIndex = s.IndexOf(':');
            var length = Convert.ToInt32(s.Substring(0, separatorIndex));
            // The stream covers only the first length bytes of the decoded array, matching the
            // count written by SerializeBase64.
            var memoryStream = new System.IO.MemoryStream(Convert.FromBase64String(s.Substring(separatorIndex + 1)), 0, length);
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The binder has to be set before Deserialize runs, since the formatter consults it
            // for each type named in the stream.
            binaryFormatter.Binder = new StringOnlyBinder();
            return binaryFormatter.Deserialize(memoryStream);
        }

        /// <summary>
        /// Only allows the stored string payloads to be deserialized.
        /// </summary>
        private sealed class StringOnlyBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Only the full name of System.String is accepted, and the assembly name is not
            /// checked. Any other type, such as a serialized StateModel, raises a
            /// SerializationException and ends deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }

                throw new System.Runtime.Serialization.SerializationException(
                    string.Format("Type '{0}' is not allowed.", typeName));
            }
        }
    }
}
